/*
 * The collection of polar series on a chart. It forwards every collection change to a
 * SeriesController and exposes its items as base Series through the ISeriesCollection interface.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class PolarSeriesCollection : ChartElementCollection<PolarSeries>, ISeriesCollection {
        readonly SeriesController controller;
        SeriesController ISeriesCollection.SeriesController => controller;
        /// <summary>
        /// Explicit interface members let callers that only know Series enumerate and index these
        /// PolarSeries.
        /// </summary>
        IEnumerator<Series> IEnumerable<Series>.GetEnumerator() => GetEnumerator();
        Series IReadOnlyList<Series>.this[int index] => this[index];

        internal PolarSeriesCollection(SeriesController controller, AvaloniaObject owner,
            AvaloniaProperty itemsSourceProperty, AvaloniaProperty itemTemplateProperty) : base(owner, itemsSourceProperty, itemTemplateProperty) {
            this.controller = controller;
            // The constructor registers this collection with the controller, so the controller is
            // linked before any change notification arrives.
            controller.SeriesCollection = this;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            // The base runs first, so the controller is notified only after the collection's own
            // change handling has completed.
            base.OnCollectionChanged(e);
            controller.OnSeriesCollectionUpdate(e);
        }
    }
}
