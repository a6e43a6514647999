/*
 * Two tests of the tree list's row and header visuals. The first builds three entries with a
 * custom filter and a custom descending sort. It reads the drawn rows in on-screen order, changes
 * the filter through a captured flag and RefreshData, then clicks the column header to reverse the
 * sort. The second presses a column header and drags it, checking that a copy of the header
 * appears while the original stays in place.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

namespace Controls.Tests.TreeList;

public class TreeListRowsRefreshTests {
    public class Entry {
        public int Number { get; set; }
        public bool Alarm { get; set; }
    }

    // The rows drawn (top to bottom) show the nodes now visible, also the focused row's, after a
    // custom filter changes and after a click on the custom-sorted column's header.
    [AvaloniaFact]
    public void RowsFollowFilterChangeAndHeaderClick() {
        var entries = new ObservableCollection<Entry> { new() { Number = 1 }, new() { Number = 2, Alarm = true }, new() { Number = 3 } };
        var tree = new TreeListControl { ItemsSource = entries, ShowRootIndent = false, AllowEditing = false };
        tree.Columns.Add(new TreeListColumn { FieldName = "Number", SortMode = SortMode.Custom, SortDirection = ListSortDirection.Descending });
        bool showAlarms = true;
        // The handler only narrows visibility: it keeps the incoming e.Visible and also hides
        // Alarm entries while showAlarms is false. Because the lambda captures the local, flipping
        // the flag changes the next filter run.
        tree.CustomNodeFilter += (_, e) => e.Visible = (showAlarms || !((Entry)e.Node.Content).Alarm) && e.Visible;
        // The comparison never returns 0; equal Numbers count as greater. With Descending the
        // order is 3, 2, 1.
        tree.CustomColumnSort += (_, e) => e.Result = ((Entry)e.Node1.Content).Number >= ((Entry)e.Node2.Content).Number ? 1 : -1;
        var window = new Window { Width = 400, Height = 300, Content = tree };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        // Hidden rows and rows above the viewport are ignored. Ordering by Bounds.Y gives the
        // on-screen order, and each row's DataContext is the Entry it shows.
        int[] Drawn() => tree.GetVisualDescendants().OfType<TreeListRowControl>().Where(r => r.IsVisible && r.Bounds.Y >= 0)
            .OrderBy(r => r.Bounds.Y).Select(r => ((Entry)r.DataContext!).Number).ToArray();
        Assert.Equal(new[] { 3, 2, 1 }, Drawn());
        // Entry 1 becomes the focused row, which must still be drawn in the right place after the
        // refreshes below.
        tree.FocusedItem = entries[0];

        showAlarms = false;
        // RefreshData reruns the filter, which drops entry 2 (Alarm) and leaves 3 and 1.
        tree.RefreshData();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new[] { 3, 1 }, Drawn());

        var header = tree.GetVisualDescendants().OfType<ColumnHeaderControl>().Single();
        // The point is 10 pixels in from the header's left edge at half its height, translated
        // into window coordinates so the mouse events land on the header.
        var point = header.TranslatePoint(new Point(10, header.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        // The header click flips the sort to ascending, giving 1, 3.
        Assert.Equal(new[] { 1, 3 }, Drawn());
        window.Close();
    }

    // Dragging a column header shows a copy of it under the pointer; the header stays in its panel.
    [AvaloniaFact]
    public void HeaderDrag_ShowsACopyOfTheHeader() {
        var tree = new TreeListControl { ItemsSource = new ObservableCollection<Entry> { new() { Number = 1 } } };
        tree.Columns.Add(new TreeListColumn { FieldName = "Number" });
        tree.Columns.Add(new TreeListColumn { FieldName = "Alarm" });
        var window = new Window { Width = 400, Height = 300, Content = tree };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var header = tree.GetVisualDescendants().OfType<ColumnHeaderControl>().First(h => h.Column == tree.Columns[0]);
        var point = header.TranslatePoint(new Point(10, header.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        // Moving 40 pixels with the button held down starts the header drag.
        window.MouseMove(point + new Point(40, 0));
        Dispatcher.UIThread.RunJobs();
        Assert.Same(tree, header.FindAncestorOfType<TreeListControl>());
        // The copy is a different ColumnHeaderControl for the same column, found among the logical
        // descendants.
        Assert.Contains(tree.GetLogicalDescendants().OfType<ColumnHeaderControl>(), h => h != header && h.Column == tree.Columns[0]);
        window.MouseUp(point + new Point(40, 0), MouseButton.Left);
        window.Close();
    }
}
