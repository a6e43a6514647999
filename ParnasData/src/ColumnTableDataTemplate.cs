using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace ParnasData;

/// <summary>Builds the grid column of a ColumnTableDataViewModel: field Tag, coloured header.</summary>
public class ColumnTableDataTemplate : ITemplate<object, GridColumn>
{
    public GridColumn Build(object param)
    {
        var model = (ColumnTableDataViewModel)param;
        var column = new GridColumn
        {
            FieldName = model.Tag,
            Header = model.Header,
            ReadOnly = !model.AllowEditing,
            HeaderTemplate = new FuncDataTemplate<object>((_, _) => new TextBlock
            {
                FontWeight = FontWeight.Bold,
                [!TextBlock.TextProperty] = new Binding(nameof(ColumnTableDataViewModel.Header)) { Source = model },
                [!TextBlock.ForegroundProperty] = new Binding(nameof(ColumnTableDataViewModel.ColorBrush)) { Source = model },
            }),
        };
        model.GridColumn = column;
        return column;
    }
}
