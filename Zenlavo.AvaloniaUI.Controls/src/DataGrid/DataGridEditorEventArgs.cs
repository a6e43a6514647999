/*
 * Cell event arguments that also carry the editor control for that cell, fixed when the instance
 * is created.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridEditorEventArgs : DataGridCellEventArgsBase {
        public DataGridEditorEventArgs(int rowIndex, GridColumn column, Control editor) : base(rowIndex, column) {
            Editor = editor;
        }
        public Control Editor { get; }
    }
}
