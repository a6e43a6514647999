/*
 * Carries one unbound-column value between the grid and a handler: the row's item, a settable
 * column and value, and a fixed IsGettingData flag; only assembly or derived code can create it.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridUnboundColumnDataEventArgs : EventArgs {
        public object Item { get; }
        public GridColumn Column { get; set; }
        public bool IsGettingData { get; }
        public object Value { get; set; }
        protected internal DataGridUnboundColumnDataEventArgs(object item, GridColumn column, object value, bool isGettingData) {
            this.Item = item;
            this.Column = column;
            this.Value = value;
            this.IsGettingData = isGettingData;
        }
    }
}
