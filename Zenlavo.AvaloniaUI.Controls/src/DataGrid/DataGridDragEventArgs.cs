using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    /// <summary>
    /// Drag-over and drop of rows on the grid. Items is null for data dragged in from outside the grid.
    /// </summary>
    public class DataGridDragEventArgs : RoutedEventArgs {
        internal DataGridDragEventArgs(object[] items, int targetRowIndex, DropPosition dropPosition, DragDropData data, KeyModifiers keyModifiers) {
            Items = items;
            TargetRowIndex = targetRowIndex;
            DropPosition = dropPosition;
            Data = data;
            KeyModifiers = keyModifiers;
        }
        public object[] Items { get; }
        public int TargetRowIndex { get; }
        public DropPosition DropPosition { get; set; }
        public DragDropData Data { get; }
        public KeyModifiers KeyModifiers { get; }
        public DragDropEffects Effects { get; set; }
    }
}
