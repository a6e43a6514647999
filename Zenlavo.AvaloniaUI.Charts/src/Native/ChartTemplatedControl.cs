/*
 * Keeps a templated control's logical children in step with a collection of chart elements by
 * applying each collection change to LogicalChildren.
 */
using System.Collections.Specialized;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public abstract class ChartTemplatedControl : TemplatedControl
    {
        protected void UpdateLogicalTree(NotifyCollectionChangedEventArgs e)
        {
            // Only ChartElement items are touched. Old ones are removed only if present, while new
            // ones are added with no duplicate check. A Reset change carries no OldItems, so it
            // removes nothing.
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is ChartElement chartElement && LogicalChildren.Contains(chartElement))
                        LogicalChildren.Remove(chartElement);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is ChartElement chartElement)
                        LogicalChildren.Add(chartElement);
                }
            }
        }
    }
}
