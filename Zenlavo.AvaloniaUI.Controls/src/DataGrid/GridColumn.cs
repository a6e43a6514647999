/*
 * Defines a grid column whose grouping permission is a nullable Avalonia styled property, exposed
 * to the shared column base through an override.
 */
using Avalonia;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid;

public class GridColumn : ColumnBase
{
    /// <summary>
    /// Defaults to null, so a column stays unset unless grouping is given explicitly.
    /// </summary>
    public static readonly StyledProperty<bool?> AllowGroupingProperty =
        AvaloniaProperty.Register<GridColumn, bool?>(
            nameof(AllowGrouping),
            defaultValue: null
        );

    public bool? AllowGrouping
    {
        get => GetValue<bool?>(AllowGroupingProperty);
        set => SetValue<bool?>(AllowGroupingProperty, value);
    }

    protected internal override bool? AllowGroupingCore => AllowGrouping;
}
