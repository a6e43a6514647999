/*
 * Lays out visible children in one row at full height. The first child can be sized by
 * StartItemWidth (absolute, auto or star). The remaining width is split equally among the other
 * children, and also the first child when it is star-sized. Measure and arrange use the same
 * split.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class SegmentedEditorPanel : Panel {
        public static readonly StyledProperty<GridLength> StartItemWidthProperty;

        static SegmentedEditorPanel() {
            StartItemWidthProperty = AvaloniaProperty.Register<SegmentedEditorPanel, GridLength>("StartItemWidth", GridLength.Star);
            AffectsMeasure<SegmentedEditorPanel>(StartItemWidthProperty);
        }

        public GridLength StartItemWidth {
            get { return GetValue(StartItemWidthProperty); }
            set { SetValue(StartItemWidthProperty, value); }
        }
        protected override Avalonia.Size MeasureOverride(Avalonia.Size availableSize) {
            var availableVisibleItems = Children.Where(x => x.IsVisible).ToList();
            // This counts the children that share the leftover width. A star-sized first child
            // joins them, and its star factor is ignored.
            var itemsCount = availableVisibleItems.Count - 1;
            var totalWidth = availableSize.Width;

            if (StartItemWidth.IsStar) itemsCount += 1;

            var height = 0.0d;
            for (int i = 0; i < availableVisibleItems.Count; i++) {
                var item = availableVisibleItems[i];
                if (i == 0 && !StartItemWidth.IsStar) {
                    // An auto-sized first child gets unlimited width here. Its desired width,
                    // capped at zero remaining, is taken from the width the other children share.
                    item.Measure(new Avalonia.Size(StartItemWidth.IsAbsolute ? StartItemWidth.Value : double.PositiveInfinity, availableSize.Height));
                    totalWidth = Math.Max(0.0d, totalWidth - item.DesiredSize.Width);
                } else {
                    // With 300 available, an auto first child desiring 50 and 3 visible children,
                    // each of the other two is measured at (300-50)/2 = 125.
                    double measureWidth = totalWidth / itemsCount;
                    item.Measure(new Avalonia.Size(measureWidth, availableSize.Height));
                }
                height = Math.Max(height, item.DesiredSize.Height);
            }

            // With a finite width, the panel always asks for the full available width.
            if (!double.IsInfinity(availableSize.Width))
                return new Avalonia.Size(availableSize.Width, height);

            var maxItemWidth = 0.0d;
            for (int i = 0; i < availableVisibleItems.Count; i++) {
                var item = availableVisibleItems[i];
                if (i == 0 && !StartItemWidth.IsStar) continue;
                maxItemWidth = Math.Max(maxItemWidth, item.DesiredSize.Width);
            }

            // For an unbounded width, every shared child is treated as wide as the widest one. For
            // example, shared desires of 40 and 70 with an auto first child of 50 give 70*2+50 =
            // 190.
            double width = maxItemWidth * itemsCount;
            if (StartItemWidth.IsAbsolute) {
                width += StartItemWidth.Value;
            } else if (StartItemWidth.IsAuto && availableVisibleItems.Count > 0) {
                width += availableVisibleItems[0].DesiredSize.Width;
            }

            return new Avalonia.Size(width, height);
        }
        protected override Avalonia.Size ArrangeOverride(Avalonia.Size finalSize) {
            var visibleItems = Children.Where(x => x.IsVisible).ToList();
            var offset = 0.0d;
            var totalWidth = finalSize.Width;
            var itemsCount = visibleItems.Count - 1;

            if (StartItemWidth.IsStar) itemsCount += 1;

            for (int i = 0; i < visibleItems.Count; i++) {
                var item = visibleItems[i];
                double size;
                if (i == 0 && !StartItemWidth.IsStar) {
                    if (StartItemWidth.IsAbsolute)
                        size = StartItemWidth.Value;
                    else
                        size = item.DesiredSize.Width;


                    totalWidth = Math.Max(0.0d, totalWidth - size);
                } else {

                    // With a final width of 300, an absolute start of 60 and 4 visible children,
                    // the first child gets 60 and the rest get 80 each, at offsets 60, 140 and
                    // 220.
                    size = totalWidth / itemsCount;
                }


                item.Arrange(new Rect(offset, 0, size, finalSize.Height));
                offset += size;
            }
            return finalSize;
        }
    }
}
