using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;

namespace ParnasData;

/// <summary>
/// A results table: a DataTable with described columns (AddColumn), shown by TableDataView and
/// saved/opened from BaseToolBarTableDataView as XML (the registered extensions) or saved as .xlsx.
/// </summary>
public partial class TableDataViewModel : ObservableObject
{
    public DataTable DataTable { get; } = new("Table");
    public ObservableCollection<ColumnTableDataViewModel> Columns { get; } = new();
    public DataRowCollection Rows => DataTable.Rows;
    public int Count => DataTable.Rows.Count;

    /// <summary>Name the table is saved under (sheet name in .xlsx); the DataTable's name when not set or empty.</summary>
    public string SaveTableName { get; private set; }

    readonly List<string> exportXml = new() { "xml" };
    readonly List<string> importXml = new() { "xml" };

    /// <summary>Adds a text column named tag (DataTable) with the grid header header.</summary>
    public ColumnTableDataViewModel AddColumn(string tag, string header)
    {
        var column = new ColumnTableDataViewModel(DataTable.Columns.Add(tag, typeof(string)), header);
        Columns.Add(column);
        return column;
    }

    /// <summary>Sets the cell of column in the last row.</summary>
    public void SetValueCell(ColumnTableDataViewModel column, object value) => SetValueCell(column, Rows.Count - 1, value);

    public void SetValueCell(ColumnTableDataViewModel column, int row, object value)
    {
        Rows[row][column.DataColumn] = value ?? DBNull.Value;
    }

    /// <summary>The cell's value, or null for an empty cell or a row outside the table.</summary>
    public object GetValueCell(ColumnTableDataViewModel column, int row)
    {
        if (row < 0 || row >= Rows.Count)
            return null;
        var value = Rows[row][column.DataColumn];
        return value == DBNull.Value ? null : value;
    }

    /// <summary>The cell as a number (text cells are read in the current culture), or null.</summary>
    public double? GetValueCellDouble(ColumnTableDataViewModel column, int row)
    {
        return GetValueCell(column, row) switch
        {
            double d => d,
            string s => double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out var d) ? d : null,
            IConvertible c => c.ToDouble(CultureInfo.CurrentCulture),
            _ => null,
        };
    }

    /// <summary>Removes every row; the columns stay.</summary>
    public void Clear() => DataTable.Rows.Clear();

    /// <summary>Replaces the rows by those of table, copying the columns whose names are this table's tags.</summary>
    public void SetDataTable(DataTable table)
    {
        DataTable.Rows.Clear();
        foreach (DataRow source in table.Rows)
        {
            var row = DataTable.NewRow();
            foreach (var column in Columns)
                if (table.Columns.Contains(column.Tag))
                    row[column.DataColumn] = source[column.Tag];
            DataTable.Rows.Add(row);
        }
    }

    /// <summary>
    /// A copy of the table with every column as numbers (cells that are no number are empty);
    /// with skipEmptyRows, rows with no number at all are left out.
    /// </summary>
    public DataTable GetCopyDataTableOnlyDouble(bool skipEmptyRows)
    {
        var copy = new DataTable(DataTable.TableName);
        foreach (var column in Columns)
            copy.Columns.Add(column.Tag, typeof(double));
        for (int i = 0; i < Rows.Count; i++)
        {
            var values = Columns.Select(column => GetValueCellDouble(column, i)).ToArray();
            if (skipEmptyRows && values.All(value => value == null))
                continue;
            copy.Rows.Add(values.Select(value => value.HasValue ? (object)value.Value : DBNull.Value).ToArray());
        }
        return copy;
    }

    public void SetSaveTableName(string name) => SaveTableName = name;

    /// <summary>Offers extension (XML content) in the save dialog, at position index of the list.</summary>
    public void AddExportXml(string extension, int index) => exportXml.Insert(Math.Clamp(index, 0, exportXml.Count), extension);

    /// <summary>Offers extension (XML content) in the open dialog, at position index of the list.</summary>
    public void AddImportXml(string extension, int index) => importXml.Insert(Math.Clamp(index, 0, importXml.Count), extension);

    /// <summary>Writes the table with its schema as XML.</summary>
    public bool ExportXml(string path)
    {
        try
        {
            DataTable.WriteXml(path, XmlWriteMode.WriteSchema);
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>Reads a table written by ExportXml (or any DataSet XML) into this one, see SetDataTable.</summary>
    public bool ImportXml(string path)
    {
        var dataSet = new DataSet();
        try
        {
            dataSet.ReadXml(path);
        }
        catch
        {
            return false;
        }
        if (dataSet.Tables.Count == 0)
            return false;
        SetDataTable(dataSet.Tables[0]);
        return true;
    }

    /// <summary>Writes the table as an Excel sheet (header row, then the rows), through SyvaRa's TableViewModel.</summary>
    public bool ExportXlsx(string path) => ToTableViewModel().SaveAsExcel(path);

    /// <summary>Save dialog: the XML extensions and .xlsx (SyvaRa's TableViewModel dialog).</summary>
    [RelayCommand]
    private Task<bool> Save() => ToTableViewModel().SaveAsync();

    /// <summary>Open dialog for the XML extensions (SyvaRa's TableViewModel dialog).</summary>
    [RelayCommand]
    private Task<bool> Open() => ToTableViewModel().LoadAsync();

    /// <summary>SyvaRa's table over this DataTable, with this table's file formats.</summary>
    TableViewModel ToTableViewModel()
    {
        var table = new TableViewModel { Name = string.IsNullOrEmpty(SaveTableName) ? DataTable.TableName : SaveTableName, DataTable = DataTable };
        foreach (var extension in exportXml)
            table.AddSaveXML(extension, null, ExportXml);
        foreach (var extension in importXml)
            table.AddLoadXML(extension, null, ImportXml);
        return table;
    }
}
