/*
 * Display-text arguments for a group row's value; RowIndex re-exposes the base's protected Index,
 * which here holds the row index passed in.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomGroupValueDisplayTextEventArgs : DataGridCustomColumnDisplayTextEventArgsBase {
        public DataGridCustomGroupValueDisplayTextEventArgs(int rowIndex, GridColumn column, object value, string displayText) :
            base(rowIndex, column, value, displayText) { }
        public int RowIndex { get { return Index; } }
    }
}
