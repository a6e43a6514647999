using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid
{
    /// <summary>
    /// A column collection that holds only GridColumn items.
    /// </summary>
    public class GridColumnCollection(DataGridControl dataGrid) : ColumnCollectionBase<GridColumn>(dataGrid)
    {
    }
}
