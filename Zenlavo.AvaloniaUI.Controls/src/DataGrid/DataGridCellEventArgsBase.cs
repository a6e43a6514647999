/*
 * Base for routed event arguments that identify one grid cell by its row index and its GridColumn,
 * both fixed at construction.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public abstract class DataGridCellEventArgsBase : RoutedEventArgs {
        public DataGridCellEventArgsBase(int rowIndex, GridColumn column) {
            RowIndex = rowIndex;
            Column = column;
        }
        public int RowIndex { get; }
        public GridColumn Column { get; }
    }
}
