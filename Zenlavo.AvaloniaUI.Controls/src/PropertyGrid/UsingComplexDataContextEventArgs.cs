using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.UsingComplexDataContext. Setting Cancel makes the grid use the
    /// value itself instead of a complex binding.
    /// </summary>
    public class UsingComplexDataContextEventArgs : CancelEventArgs {
        public UsingComplexDataContextEventArgs(object value) {
            this.Value = value;
        }
        public object Value { get; }
    }
}
