using System.Data;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace ParnasData;

/// <summary>
/// One column of a TableDataViewModel: the DataTable column named Tag, shown in the grid with
/// Header in ColorBrush. Cells hold text unless SetType gives another type.
/// </summary>
public partial class ColumnTableDataViewModel : ObservableObject
{
    [ObservableProperty] private string _header;
    [ObservableProperty] private SolidColorBrush _colorBrush;
    [ObservableProperty] private bool _allowEditing = true;

    internal DataColumn DataColumn { get; }
    internal GridColumn GridColumn { get; set; }

    public string Tag => DataColumn.ColumnName;

    internal ColumnTableDataViewModel(DataColumn dataColumn, string header)
    {
        DataColumn = dataColumn;
        _header = header;
    }

    public ColumnTableDataViewModel SetHeader(string header)
    {
        Header = header;
        return this;
    }

    public ColumnTableDataViewModel SetColor(Color color)
    {
        ColorBrush = new SolidColorBrush(color);
        return this;
    }

    /// <summary>Type of the cells; set before the column holds data.</summary>
    public ColumnTableDataViewModel SetType(Type type)
    {
        DataColumn.DataType = type;
        return this;
    }

    /// <summary>Empties this column's cells; the rows stay.</summary>
    public void Clear()
    {
        foreach (DataRow row in DataColumn.Table.Rows)
            row[DataColumn] = DBNull.Value;
    }

    partial void OnHeaderChanged(string value)
    {
        if (GridColumn != null)
            GridColumn.Header = value;
    }

    partial void OnAllowEditingChanged(bool value)
    {
        if (GridColumn != null)
            GridColumn.ReadOnly = !value;
    }
}
