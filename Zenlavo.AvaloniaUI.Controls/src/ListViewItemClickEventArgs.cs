/*
 * Routed event data for a list item click: the clicked item, the click count and whether the left
 * button was involved.
 */
namespace Zenlavo.AvaloniaUI.Controls {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Interactivity;
    using Zenlavo.AvaloniaUI.Controls.Internal;
    using Zenlavo.AvaloniaUI.Controls.Utils;

    public class ListViewItemClickEventArgs : RoutedEventArgs {
        /// <summary>
        /// Values are stored exactly as passed; clickCount is not range-checked.
        /// </summary>
        public ListViewItemClickEventArgs(ListViewItemControl item, int clickCount, bool isLeftButtonPressed) {
            Item = item;
            ClickCount = clickCount;
            IsLeftButtonPressed = isLeftButtonPressed;
        }

        public ListViewItemControl Item { get; }
        public int ClickCount { get; }
        public bool IsLeftButtonPressed { get; }
    }
}
