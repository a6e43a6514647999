/*
 * Reports a cell whose value changed, carrying the new Value and the OldValue along with the row
 * index and column from the cell base.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCellValueChangedEventArgs : DataGridCellEventArgsBase {
        public DataGridCellValueChangedEventArgs(int rowIndex, GridColumn column, object value, object oldValue)
            : base(rowIndex, column) {
            this.OldValue = oldValue;
            this.Value = value;
        }
        public object OldValue { get; }
        public object Value { get; }
    }
}
