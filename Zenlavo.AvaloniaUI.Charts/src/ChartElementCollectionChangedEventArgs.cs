/*
 * Change args for a collection-valued property of a chart element. They carry the underlying
 * collection change and the property that holds the collection, so listeners up the ElementsStack
 * can tell which collection changed.
 */
using System.Collections.Specialized;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class ChartElementCollectionChangedEventArgs : ChartElementChangedEventArgs {
            public NotifyCollectionChangedEventArgs Args { get; }
            public AvaloniaProperty CollectionProperty { get; }
            public ChartElementCollectionChangedEventArgs(IChartElement sender, NotifyCollectionChangedEventArgs args, AvaloniaProperty collectionProperty) : base(sender) {
                Args = args;
                CollectionProperty = collectionProperty;
            }
    }
}
