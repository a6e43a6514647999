/*
 * Displays one data row of the grid and passes its cell reads and writes to the owning
 * DataGridControl. For editor changes and writes, the row's Index goes through the grid's data
 * controller to get a data row index; reads use the bound row object.
 */
using Avalonia.Controls;
using Avalonia.Data;

using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;


namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals {
    public class DataGridRowControl : DataRowControlBase {
        public new DataGridControl DataControl {
            get => base.DataControl as DataGridControl;
            set => base.DataControl = value;
        }
        /// <summary>
        /// Row and Level are assigned before the base initialization runs, so both are already set
        /// while it executes.
        /// </summary>
        protected internal override void Initialize(object data) {
            Row = data;
            // The nesting level equals the grid's current number of groupings.
            Level = DataControl.GroupCount;
            base.Initialize(data);
        }

        protected internal override Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.CellControl CreateCellControl() {
            return new Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.CellControl(this);
        }
        /// <summary>
        /// Rows are identified by their position Index.
        /// </summary>
        protected internal override object Key => Index;
        protected internal override object GetCellValue(Zenlavo.AvaloniaUI.Controls.DataControl.ColumnBase column) {
            DataControl.DataController.GetRowIndex(Index);
            // Reads from the row object itself, not through the row index.
            return DataControl?.GetCellValue(Row, (GridColumn)column);
        }
        protected internal override void OnEditorValueChanged(Zenlavo.AvaloniaUI.Controls.DataControl.ColumnBase column, object value) {
            int rowIndex = DataControl.DataController.GetRowIndex(Index);
            // Reports the current cell value and the proposed value without storing the new one.
            DataControl?.RaiseCellValueChanging(rowIndex, column, DataControl?.GetCellValue(rowIndex, (GridColumn)column), value);
        }
        protected internal override void SetCellValue(Zenlavo.AvaloniaUI.Controls.DataControl.ColumnBase column, object value) {
            int rowIndex = DataControl.DataController.GetRowIndex(Index);
            DataControl?.SetCellValue(rowIndex, (GridColumn)column, value);
        }
        protected internal override bool AllowContextMenu => true;
    }
}
