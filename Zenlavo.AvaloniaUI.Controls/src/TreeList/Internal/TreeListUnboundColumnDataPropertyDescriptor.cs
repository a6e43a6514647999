using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    /// <summary>
    /// Descriptor of an unbound tree list column. The component is the TreeListNode; values are read
    /// and written through the tree list's CustomUnboundColumnData handling.
    /// </summary>
    public class TreeListUnboundColumnDataPropertyDescriptor : PropertyDescriptor {
        public TreeListUnboundColumnDataPropertyDescriptor(TreeListData data, string columnName, Type columnType) : base(columnName, null) {
            Data = data;
            PropertyType = columnType;
        }
        protected TreeListData Data { get; }
        public override Type PropertyType { get; }
        public override Type ComponentType => typeof(TreeListNode);
        public override bool IsReadOnly => false;
        public override object GetValue(object component) => Data.GetUnboundData((TreeListNode)component, Name);
        public override void SetValue(object component, object value) => Data.SetUnboundData((TreeListNode)component, Name, value);
        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) => false;
    }
}
