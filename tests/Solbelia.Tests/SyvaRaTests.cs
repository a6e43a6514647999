using Xunit;
using Avalonia.Controls;
using NPOI.XSSF.UserModel;
using SyvaRa;
using System.ComponentModel;
using System.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Solbelia.Tests;

public class SyvaRaTests
{
    [Fact]
    public void MainConfig_WritesConfigIni_AndReadsItBack()
    {
        var section = new MainConfig().AddSection("tests");
        section.SetValue("value", "12.5");

        Assert.True(File.Exists(Path.Combine(MainConfig.ConfigsDirectory, "config.ini")));
        Assert.Equal("12.5", new MainConfig().AddSection("tests").GetValue("value"));
        Assert.Null(new MainConfig().AddSection("other").GetValue("value"));
    }

    [Avalonia.Headless.XUnit.AvaloniaFact]
    public void TableViewModel_SaveAsExcel_WritesWorkbookNpoiReads()
    {
        var table = new TableViewModel { Name = "Результаты" };
        table.AddColumn("Частота", "frequency");
        table.AddColumn("Уровень", "level");
        table.DataTable.Rows.Add(1000.0, -20.5);
        string path = Path.Combine(Path.GetTempPath(), $"table-{Guid.NewGuid()}.xlsx");

        Assert.True(table.SaveAsExcel(path));

        using (var stream = File.OpenRead(path))
        {
            var sheet = new XSSFWorkbook(stream).GetSheet("Результаты");
            Assert.Equal("frequency", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("level", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal(1000.0.ToString(), sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal((-20.5).ToString(), sheet.GetRow(1).GetCell(1).StringCellValue);
        }
        File.Delete(path);
    }

    [Avalonia.Headless.XUnit.AvaloniaFact]
    public void Table_RowAddedWhileSortedDescending_IsTheFocusedRow()
    {
        var table = new TableViewModel();
        var frequency = table.AddColumn("Частота", "frequency");
        frequency.SortDirection = ListSortDirection.Descending;
        var view = new Table { DataContext = table };
        var window = new Window { Content = view };
        window.Show();
        table.DataTable.Rows.Add();
        table.SetValueCell(frequency, 0, "100");

        table.DataTable.Rows.Add(200.0);

        var focused = Assert.IsType<DataRowView>(view.FindControl<DataGridControl>("dataGridControl")!.FocusedItem);
        Assert.Equal(200.0, focused[0]);
        window.Close();
    }

    [Fact]
    public void Tools_GetSignalAndSNR_At10HzBins_LeavesTheToneOutOfTheNoise()
    {
        // A 1000 Hz tone over flat noise, 10 Hz per bin, 40 Hz span: bins 98, 99 and 101, 102 are noise.
        var spectrum = Enumerable.Repeat(1.0, 200).ToArray();
        spectrum[100] = 1000;

        Tools.GetSignalAndSNR(1000, 40, 10, spectrum, spectrum, out double signal, out double snr);

        Assert.Equal(1000, signal);
        Assert.Equal(60, snr, 6);
    }

    [Fact]
    public void ControlKey_WithoutDongle_ReportsNoKey()
    {
        var key = new ControlKey();

        Assert.False(key.IsFindKey);
        Assert.False(key.IsInit);
        Assert.Equal("", key.SerialNumber);
    }
}
