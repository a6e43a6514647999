/*
 * Typed series collection for SmithChart that is also readable as an IReadOnlyList of Series
 * through explicit interface members. It ties itself to one SeriesController on construction and
 * forwards every collection change to it after the base handling.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class SmithSeriesCollection : ChartElementCollection<SmithSeries>, ISeriesCollection, IReadOnlyList<Series>
    {
        readonly SeriesController controller;

        SeriesController ISeriesCollection.SeriesController => controller;

        /// <summary>
        /// Explicit implementations let callers that only know Series enumerate and index this list
        /// without casting.
        /// </summary>
        IEnumerator<Series> IEnumerable<Series>.GetEnumerator()
        {
            return GetEnumerator();
        }

        Series IReadOnlyList<Series>.this[int index] => this[index];

        internal SmithSeriesCollection(SeriesController controller, AvaloniaObject owner, AvaloniaProperty itemsSourceProperty, AvaloniaProperty itemTemplateProperty) : base(owner, itemsSourceProperty, itemTemplateProperty)
        {
            this.controller = controller;
            // Registers this collection on the controller, so a controller refers to the most
            // recent collection built with it.
            controller.SeriesCollection = this;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base runs first, so CollectionChanged handlers such as the chart's logical-tree
            // update see the change before the controller does.
            base.OnCollectionChanged(e);
            controller.OnSeriesCollectionUpdate(e);
        }
    }
}
