using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.ListView;
using Zenlavo.AvaloniaUI.Controls.ListView.Visuals;

namespace Controls.Tests.ListView;

public class ListViewNavigationTests {
    public class Part {
        public string Area { get; set; } = "";
        public string Zone { get; set; } = "";
    }

    // Grouped by two fields, the rows are: A, A/x, 1, 2, A/y, 3, B, B/z, 4. Up on the first
    // subgroup header goes to its parent header just above it.
    [AvaloniaFact]
    public void UpOnAFirstSubgroupHeader_GoesToItsParentHeader() {
        var list = new ListViewControl {
            ItemsSource = new List<Part> { new() { Area = "A", Zone = "x" }, new() { Area = "A", Zone = "x" }, new() { Area = "A", Zone = "y" }, new() { Area = "B", Zone = "z" } },
            ItemWidth = 100, ItemHeight = 30, GroupCount = 2,
        };
        list.SortInfo.Add(new ListViewSortInfo("Area"));
        list.SortInfo.Add(new ListViewSortInfo("Zone"));
        var window = new Window { Content = list, Width = 420, Height = 400 };
        // The theme gives the list's scroll viewer no template of its own; it takes ScrollViewer's.
        window.Resources.Add(typeof(ListViewScrollViewer), Application.Current!.FindResource(typeof(ScrollViewer)));
        window.Show();
        Dispatcher.UIThread.RunJobs();
        list.FocusedItemIndex = list.GetItemIndexByVisibleItemIndex(1);
        list.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.Up });
        Assert.Equal(0, list.GetVisibleItemIndexByItemIndex(list.FocusedItemIndex));
        list.FocusedItemIndex = list.GetItemIndexByVisibleItemIndex(7);
        list.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.Up });
        Assert.Equal(6, list.GetVisibleItemIndexByItemIndex(list.FocusedItemIndex));
    }
}
