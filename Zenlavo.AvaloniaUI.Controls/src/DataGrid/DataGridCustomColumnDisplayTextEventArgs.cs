/*
 * Display-text arguments for a column cell; SourceItemIndex only re-exposes the base's protected
 * Index, and a handler replaces the text through DisplayText.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomColumnDisplayTextEventArgs : DataGridCustomColumnDisplayTextEventArgsBase {
        public DataGridCustomColumnDisplayTextEventArgs(int sourceItemIndex, GridColumn column, object value, string displayText) :
            base(sourceItemIndex, column, value, displayText) { }
        public int SourceItemIndex { get { return Index; } }
    }
}
