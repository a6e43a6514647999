using System;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.HiddenEditor: the row and the editor control that was hidden.
    /// </summary>
    public class EditorEventArgs : EventArgs {
        public EditorEventArgs(PropertyGridRow row, Control? editor) {
            this.Row = row;
            this.Editor = editor;
        }
        public PropertyGridRow Row { get; }
        public Control? Editor { get; }
    }
}
