/*
 * Read-only, change-notifying list of series, with an optional SeriesController that is null when
 * none is attached.
 */
using Avalonia.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface ISeriesCollection : IReadOnlyList<Series>, INotifyCollectionChanged {
    SeriesController? SeriesController { get; }
}
