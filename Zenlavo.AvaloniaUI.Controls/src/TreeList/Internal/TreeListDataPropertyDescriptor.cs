using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    /// <summary>
    /// Descriptor of a tree list data field, read from a node's Content. Built from the list's own
    /// descriptor (bound mode), or from a field name only (unbound mode, where node contents may be
    /// of different types, or a field only some of the rows have): then the property is looked
    /// up on each content object, and a content without it gives null.
    /// </summary>
    public class TreeListDataPropertyDescriptor : PropertyDescriptor {
        readonly PropertyDescriptor? descriptor;
        readonly bool isReadOnly;

        public TreeListDataPropertyDescriptor(PropertyDescriptor descriptor) : base(descriptor) {
            this.descriptor = descriptor;
            isReadOnly = descriptor.IsReadOnly;
        }
        public TreeListDataPropertyDescriptor(string propertyName, bool isReadOnly) : base(propertyName, null) {
            this.isReadOnly = isReadOnly;
        }

        // A hierarchical list may hold contents of another type than the one its descriptor was read
        // from (containers with their elements): those are looked up by name as in unbound mode.
        PropertyDescriptor? GetDescriptor(object component) =>
            descriptor != null && (component == null || descriptor.ComponentType.IsInstanceOfType(component))
                ? descriptor
                : component == null ? null : TypeDescriptor.GetProperties(component)[Name];

        public override Type ComponentType => descriptor?.ComponentType ?? typeof(object);
        public override bool IsReadOnly => isReadOnly;
        public override Type PropertyType => descriptor?.PropertyType ?? typeof(object);
        public override object? GetValue(object? component) => component == null ? null : GetDescriptor(component)?.GetValue(component);
        public override void SetValue(object? component, object? value) {
            var pd = component == null ? null : GetDescriptor(component);
            if(pd == null || pd.IsReadOnly)
                return;
            pd.SetValue(component, value);
        }
        public override bool CanResetValue(object component) => GetDescriptor(component)?.CanResetValue(component) ?? false;
        public override void ResetValue(object component) => GetDescriptor(component)?.ResetValue(component);
        public override bool ShouldSerializeValue(object component) => false;
    }
}
