/*
 * Gives type converters and editors the data object and property descriptor they work on, through
 * the ITypeDescriptorContext interface. Services are resolved through the Avalonia locator, and
 * the container is taken from the object's component site.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Model {
    using System.ComponentModel;
    using System;
    using Zenlavo.AvaloniaUI.Controls.Utils;

    public class DescriptorContext : ITypeDescriptorContext {
        object dataObject;
        PropertyDescriptor propertyDescriptor;

        /// <summary>
        /// Either argument may be null; the stored values are only handed back through the
        /// interface.
        /// </summary>
        public DescriptorContext(object dataObject, PropertyDescriptor propertyDescriptor) {
            this.dataObject = dataObject;
            this.propertyDescriptor = propertyDescriptor;
        }
        #region ITypeDescriptorContext Members

        object ITypeDescriptorContext.Instance {
            get { return dataObject; }
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor {
            get { return propertyDescriptor; }
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType) {
            // When no locator is available, GetService returns null for any service type instead
            // of throwing.
            var serviceProvider = V11CompatibilityExtensions.GetAvaloniaLocator();
            return serviceProvider == null ? null : serviceProvider.GetService(serviceType);
        }

        #endregion

        #region ITypeDescriptorContext Members

        /// <summary>
        /// Only an IComponent that has a Site yields a container; any other data object, or a
        /// component without a site, gives null.
        /// </summary>
        IContainer ITypeDescriptorContext.Container {
            get {
                IComponent component = dataObject as IComponent;
                if (component != null) {
                    ISite site = component.Site;
                    if (site != null) {
                        return component.Site.Container;
                    }
                }
                return null;
            }
        }

        void ITypeDescriptorContext.OnComponentChanged() {
            throw new NotSupportedException();
        }

        bool ITypeDescriptorContext.OnComponentChanging() {
            throw new NotSupportedException();
        }

        #endregion
    }
}
