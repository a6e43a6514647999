/*
 * A templated control exposing an item count and an indicator width as read-only direct properties
 * for its template to bind to. Only code in the same assembly can set them, and SetAndRaise raises
 * a change notification when a value differs.
 */
using Avalonia;
using Avalonia.Controls.Mixins;
using Avalonia.Styling;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Layout;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class RowDragElementMultipleControl : TemplatedControl {
        public static readonly DirectProperty<RowDragElementMultipleControl, int> ItemCountProperty =
            AvaloniaProperty.RegisterDirect<RowDragElementMultipleControl, int>(nameof(ItemCount),
            o => o.ItemCount, null, 0, BindingMode.OneWay);
        public static readonly DirectProperty<RowDragElementMultipleControl, double> IndicatorWidthProperty =
            AvaloniaProperty.RegisterDirect<RowDragElementMultipleControl, double>(nameof(IndicatorWidth),
            o => o.IndicatorWidth, null, 0, BindingMode.OneWay);

        int itemCount;
        /// <summary>
        /// Starts as NaN, which the getter returns until a value is set, even though the
        /// registration lists 0 as the default.
        /// </summary>
        double indicatorWidth = double.NaN;

        public int ItemCount {
            get { return itemCount; }
            internal set { SetAndRaise(ItemCountProperty, ref itemCount, value); }
        }
        public double IndicatorWidth {
            get { return indicatorWidth; }
            internal set { SetAndRaise(IndicatorWidthProperty, ref indicatorWidth, value); }
        }
    }
}
