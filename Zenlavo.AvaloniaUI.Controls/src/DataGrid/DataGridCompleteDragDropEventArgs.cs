/*
 * Routed event arguments for a finished drag-and-drop, holding the items involved as an array and
 * the DragDropEffects value given at construction, both read-only.
 */
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCompleteDragDropEventArgs : RoutedEventArgs {
        public DataGridCompleteDragDropEventArgs(object[] items, DragDropEffects effects) {
            this.Items = items;
            this.Effects = effects;
        }
        public object[] Items { get; }
        public DragDropEffects Effects { get; }
    }
}
