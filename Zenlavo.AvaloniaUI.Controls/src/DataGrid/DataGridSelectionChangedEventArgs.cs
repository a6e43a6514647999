/*
 * Routed arguments for a selection change on one row, using CollectionChangeAction to say whether
 * it was an add, a remove or a refresh.
 */
using System.ComponentModel;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridSelectionChangedEventArgs : RoutedEventArgs {
        public DataGridSelectionChangedEventArgs(int rowIndex, CollectionChangeAction changeType) {
            this.RowIndex = rowIndex;
            this.ChangeType = changeType;
        }
        public int RowIndex { get; }
        public CollectionChangeAction ChangeType { get; }
    }
}
