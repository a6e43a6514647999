using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Controls.Tests.DataGrid;

public class DataGridDataTests {
    public class Pump {
        public string Name { get; set; } = "";
        public int Flow { get; set; }
    }

    internal static DataGridControl ShowGrid() {
        var grid = new DataGridControl {
            ItemsSource = new List<Pump> { new() { Name = "b", Flow = 20 }, new() { Name = "a", Flow = 5 }, new() { Name = "c", Flow = 12 } },
        };
        grid.Columns.Add(new GridColumn { FieldName = "Name" });
        grid.Columns.Add(new GridColumn { FieldName = "Flow" });
        new Window { Content = grid }.Show();
        return grid;
    }

    internal static string[] Names(DataGridControl grid) =>
        Enumerable.Range(0, grid.VisibleRowCount).Select(i => (string)grid.GetCellValue(grid.GetRowIndexByVisibleRowIndex(i), "Name")!).ToArray();

    // Sorting a column orders the rows; a FilterString (parsed by the filter language) and a column's
    // auto-filter value each hide the rows that don't match.
    [AvaloniaFact]
    public void SortAndFilter_ChangeTheVisibleRows() {
        var grid = ShowGrid();
        Assert.Equal(new[] { "b", "a", "c" }, Names(grid));
        grid.Columns["Flow"].SortDirection = ListSortDirection.Descending;
        Assert.Equal(new[] { "b", "c", "a" }, Names(grid));
        grid.FilterString = "[Flow] > 10 And Not StartsWith([Name], 'c')";
        Assert.Equal(new[] { "b" }, Names(grid));
        grid.FilterString = null;
        grid.Columns["Name"].AutoFilterValue = "a";
        Assert.Equal(new[] { "a" }, Names(grid));
        Assert.Equal("Contains([Name], 'a')", grid.FilterString);
    }

    // Alphanumeric text sort orders digit runs by value, also runs past the int range.
    [AvaloniaFact]
    public void AlphanumericSort_OrdersLongDigitRunsByValue() {
        var grid = ShowGrid();
        grid.TextSortMode = TextSortMode.Alphanumeric;
        grid.ItemsSource = new List<Pump> { new() { Name = "a10000000000" }, new() { Name = "a9" } };
        grid.Columns["Name"].SortDirection = ListSortDirection.Ascending;
        Assert.Equal(new[] { "a9", "a10000000000" }, Names(grid));
    }

    // In a grouped grid the visible index differs from the row index; SetCellValue still refreshes
    // the edited row's cell.
    [AvaloniaFact]
    public void SetCellValue_InAGroupedGrid_ShowsTheNewValue() {
        var grid = ShowGrid();
        grid.AutoExpandAllGroups = true;
        grid.GroupCount = 1;
        grid.Columns["Name"].SortDirection = ListSortDirection.Ascending;
        Dispatcher.UIThread.RunJobs();
        grid.SetCellValue(grid.FindRowByValue("Name", "c"), "Flow", 99);
        Assert.Contains(grid.GetVisualDescendants().OfType<CellControl>(), x => Equals(x.CellData.Value, 99));
    }

    // A total summary adds up the visible rows and follows the filter.
    [AvaloniaFact]
    public void TotalSummary_SumsTheVisibleRows() {
        var grid = ShowGrid();
        var sum = new SummaryItem { FieldName = "Flow", SummaryType = SummaryItemType.Sum };
        IDataControl data = grid;
        data.TotalSummaries.Add(sum);
        grid.RefreshData();
        Assert.Equal(37m, Convert.ToDecimal(data.DataController.GetTotalSummaryValue(sum)));
        grid.FilterString = "[Flow] >= 12";
        Assert.Equal(32m, Convert.ToDecimal(data.DataController.GetTotalSummaryValue(sum)));
        // Grouped, the total still counts the data rows, not the group rows.
        grid.Columns["Name"].SortDirection = ListSortDirection.Ascending;
        grid.GroupCount = 1;
        grid.FilterString = "[Flow] >= 5";
        Assert.Equal(37m, Convert.ToDecimal(data.DataController.GetTotalSummaryValue(sum)));
    }

    // A FilterString the filter language can't read: the control has no place to report it (no error
    // event or property for filters), so the parser's FormatException comes out of the setter and the
    // rows stay filtered as before.
    [AvaloniaFact]
    public void BadFilterString_ThrowsFormatException_AndKeepsTheOldFilter() {
        var grid = ShowGrid();
        grid.FilterString = "[Flow] > 10";
        Assert.Throws<FormatException>(() => grid.FilterString = "[Flow] >");
        Assert.Equal(new[] { "b", "c" }, Names(grid));
    }
}
