/*
 * Cell arguments raised before an editor is shown; a handler can set Cancel, which starts false.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridShowingEditorEventArgs : DataGridCellEventArgsBase {
        public DataGridShowingEditorEventArgs(int rowIndex, GridColumn column) : base(rowIndex, column) { }
        public bool Cancel { get; set; }
    }
}
