using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    /// <summary>
    /// Raised when rows start to be dragged; handlers may narrow Effects (None cancels) or replace Data.
    /// </summary>
    public class DataGridStartDragEventArgs : RoutedEventArgs {
        internal DataGridStartDragEventArgs(object dragElement, int[] rowIndexes, object[] items, DragDropData data) {
            DragElement = dragElement;
            RowIndexes = rowIndexes;
            Items = items;
            Data = data;
        }
        public DragDropEffects Effects { get; set; }
        public DragDropData Data { get; set; }
        public object DragElement { get; }
        public int[] RowIndexes { get; }
        public object[] Items { get; }
    }
}
