/*
 * Shared arguments for custom display text: the column, an index, the raw value and an initial
 * display text, of which only DisplayText can be written from outside.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomColumnDisplayTextEventArgsBase : EventArgs {
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public GridColumn Column { get; private set; }
        protected int Index { get; set; }
        public DataGridCustomColumnDisplayTextEventArgsBase(int index, GridColumn column, object value, string displayText) {
            this.Column = column;
            this.Index = index;
            this.Value = value;
            this.DisplayText = displayText;
        }
        /// <summary>
        /// Overwrites all four fields, so code in this assembly can refill an existing instance for
        /// the next cell; any DisplayText a handler set earlier is replaced.
        /// </summary>
        internal void SetArgs(int index, GridColumn column, object value, string displayText) {
            this.Column = column;
            this.Index = index;
            this.Value = value;
            this.DisplayText = displayText;
        }
    }
}
