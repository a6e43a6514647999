/*
 * Tests TableDataViewModel: an XML round trip, XLSX export, copying numeric values, and the grid
 * view following the model. NewTable makes a frequency column with no set type and a double value
 * column. FilledTable adds two rows, the second holding only a frequency, written as text in the
 * current culture.
 */
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using NPOI.XSSF.UserModel;
using ParnasData;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Parnas.Tests;

public class TableTests
{
    static (TableDataViewModel Table, ColumnTableDataViewModel Frequency, ColumnTableDataViewModel Value) NewTable()
    {
        var table = new TableDataViewModel();
        var frequency = table.AddColumn("freq", "Частота, Гц");
        var value = table.AddColumn("value", "Значение").SetType(typeof(double));
        return (table, frequency, value);
    }

    static (TableDataViewModel, ColumnTableDataViewModel, ColumnTableDataViewModel) FilledTable()
    {
        var (table, frequency, value) = NewTable();
        table.Rows.Add();
        // SetValueCell without a row index writes into the newest row, as the view test shows by
        // reading 7.0 back from row 2.
        table.SetValueCell(frequency, 1000);
        table.SetValueCell(value, 42.5);
        table.Rows.Add();
        // The frequency is written as text, and reading it back as a double gives 2000.5 again.
        table.SetValueCell(frequency, 1, 2000.5.ToString(CultureInfo.CurrentCulture));
        return (table, frequency, value);
    }

    [Fact]
    public void Table_ExportsXml_AndReadsItBack()
    {
        var (table, _, _) = FilledTable();
        var path = Path.Combine(Path.GetTempPath(), $"parnas-{Guid.NewGuid()}.xml");
        try
        {
            Assert.True(table.ExportXml(path));

            // The XML is read into a fresh table with the same columns. Row 1's value was never
            // set, so it reads back as null.
            var (read, frequency, value) = NewTable();
            Assert.True(read.ImportXml(path));

            Assert.Equal(2, read.Count);
            Assert.Equal(1000.0, read.GetValueCellDouble(frequency, 0));
            Assert.Equal(42.5, read.GetValueCellDouble(value, 0));
            Assert.Equal(2000.5, read.GetValueCellDouble(frequency, 1));
            Assert.Null(read.GetValueCellDouble(value, 1));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void Table_ExportsXlsx()
    {
        var (table, _, _) = FilledTable();
        // The sheet takes this name. Its header row holds the column names rather than their
        // captions, and cells are written as text, the double in the current culture.
        table.SetSaveTableName("Noise");
        var path = Path.Combine(Path.GetTempPath(), $"parnas-{Guid.NewGuid()}.xlsx");
        try
        {
            Assert.True(table.ExportXlsx(path));

            using var stream = File.OpenRead(path);
            var sheet = new XSSFWorkbook(stream).GetSheet("Noise");
            Assert.Equal("freq", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("value", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("1000", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal(42.5.ToString(CultureInfo.CurrentCulture), sheet.GetRow(1).GetCell(1).StringCellValue);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void Table_CopiesNumbersOnly_SkippingEmptyRows()
    {
        var (table, frequency, _) = FilledTable();
        table.Rows.Add();
        // This third row gets a frequency that is not a number.
        table.SetValueCell(frequency, "—");

        // The copy keeps only numeric values. The third row has none left, so it is dropped,
        // leaving 2 rows, and the frequency column is typed double with its text parsed.
        var copy = table.GetCopyDataTableOnlyDouble(true);

        Assert.Equal(2, copy.Rows.Count);
        Assert.Equal(typeof(double), copy.Columns["freq"]!.DataType);
        Assert.Equal(2000.5, copy.Rows[1]["freq"]);
    }

    [AvaloniaFact]
    public void TableView_ShowsRowsAddedToTheModel()
    {
        var (table, frequency, value) = FilledTable();
        var view = new TableDataView { DataContext = table };
        new Window { Content = view }.Show();
        // The grid is found by its name inside the view.
        var grid = view.FindControl<DataGridControl>("dataGridControl")!;

        table.Rows.Add();
        table.SetValueCell(frequency, 4000);
        table.SetValueCell(value, 7.0);
        // RunJobs lets the grid take in the added row before it is read.
        Dispatcher.UIThread.RunJobs();

        // Headers show the captions, and the grid has three rows with the new one last.
        Assert.Equal(new[] { "Частота, Гц", "Значение" }, grid.Columns.Select(c => (string)c.Header!).ToArray());
        Assert.Equal(3, grid.VisibleRowCount);
        Assert.Equal(7.0, grid.GetCellValue(2, "value"));
    }
}
