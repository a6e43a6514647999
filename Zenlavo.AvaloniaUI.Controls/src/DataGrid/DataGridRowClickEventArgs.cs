/*
 * Routed arguments for a click on a row: the row index, the click count, which lets handlers tell
 * double clicks apart, and whether the left button was pressed.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridRowClickEventArgs : RoutedEventArgs {
        public DataGridRowClickEventArgs(int rowIndex, int clickCount, bool isLeftButtonPressed) {
            this.RowIndex = rowIndex;
            this.ClickCount = clickCount;
            this.IsLeftButtonPressed = isLeftButtonPressed;
        }
        public int RowIndex { get; }
        public int ClickCount { get; }
        public bool IsLeftButtonPressed { get; }
    }
}
