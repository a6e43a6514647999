using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.CustomCellTemplateData. Data starts as the row value; a handler
    /// may replace it with the object the cell template is applied to.
    /// </summary>
    public class CustomCellTemplateDataEventArgs : EventArgs {
        public CustomCellTemplateDataEventArgs(PropertyGridRow row) {
            this.Row = row;
            this.Data = row.RowValue!;
        }
        public PropertyGridRow Row { get; }
        public object Data { get; set; }
    }
}
