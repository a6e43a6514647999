using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.ShowingEditor. Setting Cancel keeps the row's editor closed.
    /// </summary>
    public class ShowingEditorEventArgs : CancelEventArgs {
        public ShowingEditorEventArgs(PropertyGridRow row) {
            this.Row = row;
        }
        public PropertyGridRow Row { get; }
    }
}
