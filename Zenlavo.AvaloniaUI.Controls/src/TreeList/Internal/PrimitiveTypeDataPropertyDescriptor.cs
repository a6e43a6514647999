using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    /// <summary>
    /// The single column of a list of strings or primitives: the value is the list element itself.
    /// </summary>
    public class PrimitiveTypeDataPropertyDescriptor : PropertyDescriptor {
        public PrimitiveTypeDataPropertyDescriptor() : base("Value", null) {
        }
        public override Type ComponentType => typeof(object);
        public override bool IsReadOnly => true;
        public override Type PropertyType => typeof(object);
        public override object GetValue(object component) => component;
        public override void SetValue(object component, object value) => throw new NotSupportedException();
        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) => false;
    }
}
