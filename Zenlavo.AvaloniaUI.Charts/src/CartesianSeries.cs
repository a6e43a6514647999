/*
 * Wraps a CartesianSeriesView in an Avalonia direct property and hands it to the base Series
 * through ActualView and ActualViewProperty, so base code can reach the view without knowing its
 * concrete type.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Native;
namespace Zenlavo.AvaloniaUI.Charts;

public class CartesianSeries : Series
{
    public static readonly DirectProperty<CartesianSeries, CartesianSeriesView> ViewProperty =
        AvaloniaProperty.RegisterDirect<CartesianSeries, CartesianSeriesView>(
            nameof(View),
            o => o.View,
            (o, v) => o.View = v);

    CartesianSeriesView view;

    protected internal override SeriesViewBase ActualView => View;

    protected internal override AvaloniaProperty ActualViewProperty => ViewProperty;

    /// <summary>
    /// Content marks View as the XAML content property, so a view written directly inside a series
    /// element is assigned here.
    /// </summary>
    [Content]
    public CartesianSeriesView View
    {
        get => view;
        set => SetAndRaise(ViewProperty, ref view, value);
    }
}
