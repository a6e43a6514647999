/*
 * Specializes the base data controller for a grid, exposing its control already cast to
 * DataGridControl.
 */
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data;

public class GridDataController : DataController {
    public GridDataController(DataGridControl dataControl) : base(dataControl) {
    }
    protected new internal DataGridControl DataControl => (DataGridControl)base.DataControl;
}
