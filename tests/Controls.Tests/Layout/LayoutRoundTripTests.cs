using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Xunit;
using Controls.Tests.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Serialization;

namespace Controls.Tests.Layout;

public class LayoutRoundTripTests {
    // A grid's saved layout (column width, visibility, sort) is put back on a fresh grid with the same id.
    [AvaloniaFact]
    public void DataGrid_SaveLayout_RestoreLayout_RoundTrips() {
        var saved = DataGridDataTests.ShowGrid();
        SerializationManager.SetSerializationId(saved, "grid");
        saved.Columns["Flow"].SortDirection = ListSortDirection.Descending;
        saved.Columns["Name"].Width = new GridLength(150);
        saved.Columns["Flow"].IsVisible = false;
        var stream = new MemoryStream();
        saved.SaveLayout(stream);

        var grid = DataGridDataTests.ShowGrid();
        SerializationManager.SetSerializationId(grid, "grid");
        stream.Position = 0;
        grid.RestoreLayout(stream);
        Assert.Equal(new GridLength(150), grid.Columns["Name"].Width);
        Assert.False(grid.Columns["Flow"].IsVisible);
        Assert.Equal(ListSortDirection.Descending, grid.Columns["Flow"].SortDirection);
        Assert.Equal(new[] { "b", "c", "a" }, DataGridDataTests.Names(grid));
    }

    // A dock manager's saved layout puts a closed pane back in its group with its saved width.
    [AvaloniaFact]
    public void DockManager_SaveLayout_RestoreLayout_RoundTrips() {
        DockPane a = new() { Name = "a", DockWidth = new GridLength(100) }, b = new() { Name = "b" };
        var dock = new DockManager { Name = "dock", Root = new DockGroup { Name = "root", Items = { a, b } } };
        new Window { Content = dock }.Show();
        var stream = new MemoryStream();
        dock.SaveLayout(stream);

        a.DockWidth = new GridLength(300);
        dock.Close(b);
        Assert.Equal(new DockItemBase[] { a }, dock.Root.Items);
        stream.Position = 0;
        dock.RestoreLayout(stream);
        Assert.Equal(new DockItemBase[] { a, b }, dock.Root.Items);
        Assert.Equal(new GridLength(100), a.DockWidth);
        Assert.Empty(dock.ClosedPanes);
    }

    // A bound item replaced by itself keeps one pane, and that pane goes when the item is removed.
    [AvaloniaFact]
    public void DockManager_ItemsSourceReplacedBySameItem_KeepsOnePaneForIt() {
        var items = new ObservableCollection<string> { "a", "b" };
        var dock = new DockManager { ItemsSource = items };
        new Window { Content = dock }.Show();
        items[0] = items[0];
        Assert.Equal(new object[] { "a", "b" }, dock.GetItems().OfType<DockPane>().Select(x => x.DataContext));
        items.RemoveAt(0);
        Assert.Equal(new object[] { "b" }, dock.GetItems().OfType<DockPane>().Select(x => x.DataContext));
    }
}
