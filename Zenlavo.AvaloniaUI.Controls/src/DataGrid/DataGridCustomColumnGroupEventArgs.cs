/*
 * Compare arguments for custom grouping: the column, two source item indexes and their values,
 * with a nullable bool Result that starts null.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomColumnGroupEventArgs : DataGridCustomColumnSortEventArgsBase<bool?> {
        public DataGridCustomColumnGroupEventArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2)
            : base(column, sourceItemIndex1, sourceItemIndex2, value1, value2) { }
    }
}
