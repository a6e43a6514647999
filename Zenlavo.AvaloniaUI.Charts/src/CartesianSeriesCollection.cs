/*
 * Holds Cartesian series and binds them to a SeriesController. The constructor registers the
 * collection as the controller's series collection. Every later collection change is passed on to
 * the controller with the same event arguments.
 */
using Zenlavo.AvaloniaUI.Charts.Native;
using System.Collections.Generic;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
namespace Zenlavo.AvaloniaUI.Charts;

public class CartesianSeriesCollection : ChartElementCollection<CartesianSeries>, ISeriesCollection
{
    readonly SeriesController controller;
    
    SeriesController ISeriesCollection.SeriesController => controller;

    internal CartesianSeriesCollection(
        SeriesController controller,
        AvaloniaObject owner,
        AvaloniaProperty itemsSourceProperty,
        AvaloniaProperty itemTemplateProperty) : base(owner, itemsSourceProperty, itemTemplateProperty)
    {
        this.controller = controller;
        // The controller keeps this back-reference, so constructing a collection replaces whatever
        // collection the controller held before.
        controller.SeriesCollection = this;
    }

    /// <summary>
    /// The explicit interface members expose the same items typed as the base Series for
    /// ISeriesCollection consumers.
    /// </summary>
    IEnumerator<Series> IEnumerable<Series>.GetEnumerator() => GetEnumerator();

    Series IReadOnlyList<Series>.this[int index] => this[index];

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Base handling runs first, so the controller is notified only after the collection has
        // processed the change.
        base.OnCollectionChanged(e);
        controller.OnSeriesCollectionUpdate(e);
    }
}
