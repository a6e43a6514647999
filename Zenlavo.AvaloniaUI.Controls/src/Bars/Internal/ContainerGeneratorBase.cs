using System.Collections.Generic;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// Makes and clears the item containers of one ItemsControl. Lookups go through the owner, so
    /// they also find items that are their own container.
    /// </summary>
    public abstract class ContainerGeneratorBase : IContainerGenerator {
        protected ContainerGeneratorBase(ItemsControl owner) {
            Owner = owner;
        }
        public ItemsControl Owner { get; }

        public Control? ContainerFromIndex(int index) {
            return Owner.ContainerFromIndex(index);
        }
        public Control? ContainerFromItem(object item) {
            return Owner.ContainerFromItem(item);
        }
        public IEnumerable<Control> Containers {
            get { return Owner.GetRealizedContainers(); }
        }
        public Control CreateContainer(object item) {
            return OnCreateContainer(item);
        }
        public void ClearContainer(Control container) {
            OnClearContainer(container);
        }
        protected abstract Control OnCreateContainer(object item);
        protected virtual void OnClearContainer(Control container) {
        }
    }
}
