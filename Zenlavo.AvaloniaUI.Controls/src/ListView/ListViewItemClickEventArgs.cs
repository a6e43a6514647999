/*
 * Carries a list view item click as routed event data: the clicked item, the click count and
 * whether the left button was pressed, all fixed at construction.
 */
using Avalonia.Input;
using Avalonia.Interactivity;
using ModifierKeys = Avalonia.Input.KeyModifiers;

namespace Zenlavo.AvaloniaUI.Controls.ListView;

public class ListViewItemClickEventArgs : RoutedEventArgs {
    public ListViewItemClickEventArgs(ListViewItemControl item, int clickCount, bool isLeftButtonPressed) {
        this.Item = item;
        this.ClickCount = clickCount;
        this.IsLeftButtonPressed = isLeftButtonPressed;
    }

    public ListViewItemControl Item { get; }
    public int ClickCount { get; }
    public bool IsLeftButtonPressed { get; }
}
