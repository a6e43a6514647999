/*
 * Clicks the second visible row of the grid that DataGridDataTests.ShowGrid builds, then compares
 * the tops of FocusedRowAdornerControl and that row in window coordinates.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Controls.Tests.DataGrid;

public class FocusedRowFrameTests {
    // After a click on a row, the focused-row frame is drawn at that row's place (below the column
    // headers), not shifted by them.
    [AvaloniaFact]
    public void FocusedRowFrame_IsDrawnOverTheFocusedRow() {
        var grid = DataGridDataTests.ShowGrid();
        var window = (Window)grid.GetVisualRoot()!;
        Dispatcher.UIThread.RunJobs();
        // Visible rows are ordered by their top in the window, and ElementAt(1) takes the second,
        // which should become focused row index 1.
        var row = grid.GetVisualDescendants().OfType<RowControlBase>().Where(r => r.IsVisible).OrderBy(r => r.TranslatePoint(new Point(), window)!.Value.Y).ElementAt(1);
        var click = row.TranslatePoint(new Point(row.Bounds.Width / 2, row.Bounds.Height / 2), window)!.Value;
        window.MouseDown(click, MouseButton.Left);
        window.MouseUp(click, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(1, grid.FocusedRowIndex);
        var frame = grid.GetVisualDescendants().OfType<FocusedRowAdornerControl>().Single();
        // Both tops are measured in window coordinates, so any offset from the column headers
        // would show up as a difference.
        Assert.Equal(row.TranslatePoint(new Point(), window)!.Value.Y, frame.TranslatePoint(new Point(), window)!.Value.Y);
    }
}
