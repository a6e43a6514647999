/*
 * Typed collection of grid columns, bound to its owning data grid at construction.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid;

public class GridColumnCollection : ColumnCollectionBase<GridColumn>
{
    public GridColumnCollection(DataGridControl dataGrid) : base(dataGrid) { }
}
