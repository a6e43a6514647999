/*
 * Validation arguments for a cell's proposed value; a handler reports a problem by setting
 * ErrorContent, which stays null when nothing is set.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridValidateCellValueEventArgs : EventArgs {
        public DataGridValidateCellValueEventArgs(int rowIndex, GridColumn column, object value) {
            RowIndex = rowIndex;
            Column = column;
            Value = value;
        }
        public int RowIndex { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
        public object ErrorContent { get; set; }
        /// <summary>
        /// Refills the instance for another cell and clears ErrorContent, so an error from a
        /// previous cell is not carried over to the next one.
        /// </summary>
        internal void SetArgs(int rowIndex, GridColumn column, object value) {
            RowIndex = rowIndex;
            Column = column;
            Value = value;
            ErrorContent = null;
        }
    }
}
