/*
 * Arguments for computing a custom summary: the SummaryItem being calculated and the row indexes
 * it covers, stored as given, while a handler writes its result into SummaryValue, which starts
 * null.
 */
using System;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomSummaryEventArgs : EventArgs {
        public DataGridCustomSummaryEventArgs(SummaryItem summaryItem, IEnumerable<int> rowIndexes) {
            this.SummaryItem = summaryItem;
            this.RowIndexes = rowIndexes;
        }
        public IEnumerable<int> RowIndexes { get; private set; }
        public SummaryItem SummaryItem { get; private set; }
        public object SummaryValue { get; set; }
    }
}
