/*
 * Turns a ColumnTableViewModel into a read-only GridColumn. The column takes the model's tag as
 * its field name, and also copies the name, visibility and sort settings. The built column is
 * stored back on the model so later model changes can be pushed to it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System;

namespace SyvaRa
{
    public class ColumnTableTemplate : ITemplate<Object, GridColumn>
    {
        public GridColumn Build(object param)
        {
            // Throws InvalidCastException if param is not a ColumnTableViewModel.
            var customColumn = (ColumnTableViewModel)param;
            var headerTemplate = new DataTemplate();
            // Each header build returns the model's same TextBlock, so its text and color updates
            // show in the header.
            headerTemplate.Content = new Func<IServiceProvider, object>((s) => new TemplateResult<Control>(customColumn.TextBlock, null));
            var column = new GridColumn()
            {
                FieldName = customColumn.Tag,
                Header = customColumn.Name,
                HeaderTemplate = headerTemplate,
                IsVisible = customColumn.IsVisible,
                ReadOnly = true,
            };
            column.SortDirection = customColumn.SortDirection;
            column.SortIndex = customColumn.SortIndex;
            customColumn.ColumnDataGridControlNORBETRA = column;
            return column;
        }
    }
}
