/*
 * A property grid node: name, data object, parent node, the PropertyDescriptors of its properties,
 * and hooks for a property name and for new data.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public interface IPropertyGridEditableNode {
        string Name { get; }
        object DataObject { get; }
        IPropertyGridEditableNode ParentNode { get; }
        IEnumerable<PropertyDescriptor> PropertyDescriptors { get; }
        void ProcessNotificationIfNeeded(string propertyName);
        void UpdateData(object value);
    }
}
