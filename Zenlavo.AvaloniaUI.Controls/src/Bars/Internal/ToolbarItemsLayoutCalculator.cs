using System;
using System.Collections.Generic;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// Places the items of one toolbar along its orientation (left to right, or top to bottom for
    /// a vertical toolbar). Hidden items get an empty rect. Calculate measures, Arrange uses the
    /// rects of the last Calculate.
    /// </summary>
    public abstract class ToolbarItemsLayoutCalculator {
        protected ToolbarItemsLayoutCalculator(ToolbarLayoutPanel panel, List<ToolbarItem> items) {
            Panel = panel;
            Items = items;
        }
        public ToolbarLayoutPanel Panel { get; }
        public List<ToolbarItem> Items { get; }
        public Size DesiredSize { get; protected set; }
        protected bool IsVertical => Panel.IsVertical;
        /// <summary>
        /// Rects in main/cross axis terms: X is along the toolbar, Y across it.
        /// </summary>
        protected List<Rect> ItemRects { get; } = new List<Rect>();

        public void Calculate(Size availableSize) {
            UpdateFirstItem();
            ItemRects.Clear();
            var itemConstraint = IsVertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height);
            foreach(var item in Items)
                item.Measure(itemConstraint);
            var size = CalculateCore(ToMainCross(availableSize));
            DesiredSize = FromMainCross(size);
        }
        public void Arrange(Size finalSize) {
            var available = ToMainCross(finalSize);
            for(int i = 0; i < Items.Count; i++) {
                var item = Items[i];
                if(!item.IsVisible || i >= ItemRects.Count) {
                    item.Arrange(new Rect());
                    continue;
                }
                var rect = GetArrangeRect(i, available);
                item.Arrange(IsVertical ? new Rect(rect.Y, rect.X, rect.Height, rect.Width) : rect);
            }
        }
        protected abstract Size CalculateCore(Size available);
        protected virtual Rect GetArrangeRect(int index, Size available) {
            return ItemRects[index];
        }
        protected Size GetItemSize(ToolbarItem item) {
            return item.IsVisible ? ToMainCross(item.DesiredSize) : new Size();
        }
        protected Size ToMainCross(Size size) {
            return IsVertical ? new Size(size.Height, size.Width) : size;
        }
        protected Size FromMainCross(Size size) {
            return IsVertical ? new Size(size.Height, size.Width) : size;
        }
        void UpdateFirstItem() {
            ToolbarItem first = Items.Find(i => i.IsVisible);
            foreach(var item in Items)
                item.IsFirstItem = item == first;
        }
    }
    /// <summary>
    /// All items in one row; every item is stretched across the toolbar's full thickness.
    /// </summary>
    public class ToolbarItemsSingleLineLayoutCalculator : ToolbarItemsLayoutCalculator {
        public ToolbarItemsSingleLineLayoutCalculator(ToolbarLayoutPanel panel, List<ToolbarItem> items) : base(panel, items) {
        }
        protected override Size CalculateCore(Size available) {
            double main = 0, cross = 0;
            foreach(var item in Items) {
                var size = GetItemSize(item);
                ItemRects.Add(new Rect(main, 0, size.Width, size.Height));
                main += size.Width;
                cross = Math.Max(cross, size.Height);
            }
            return new Size(main, cross);
        }
        protected override Rect GetArrangeRect(int index, Size available) {
            var rect = ItemRects[index];
            return new Rect(rect.X, 0, rect.Width, available.Height);
        }
    }
    /// <summary>
    /// Wraps to a new row when the next item would pass the available length; an item longer than
    /// the whole length gets a row of its own. Items are stretched to their row's thickness.
    /// </summary>
    public class ToolbarItemsMultiLineLayoutCalculator : ToolbarItemsLayoutCalculator {
        public ToolbarItemsMultiLineLayoutCalculator(ToolbarLayoutPanel panel, List<ToolbarItem> items) : base(panel, items) {
        }
        readonly List<int> rowOfItem = new List<int>();
        readonly List<double> rowThickness = new List<double>();
        readonly List<double> rowOffset = new List<double>();

        protected override Size CalculateCore(Size available) {
            rowOfItem.Clear();
            rowThickness.Clear();
            rowOffset.Clear();
            double main = 0, maxMain = 0, rowCross = 0, crossOffset = 0;
            bool rowEmpty = true;
            foreach(var item in Items) {
                var size = GetItemSize(item);
                if(!rowEmpty && size.Width > 0 && main + size.Width > available.Width) {
                    rowThickness.Add(rowCross);
                    rowOffset.Add(crossOffset);
                    crossOffset += rowCross;
                    main = 0;
                    rowCross = 0;
                    rowEmpty = true;
                }
                ItemRects.Add(new Rect(main, crossOffset, size.Width, size.Height));
                rowOfItem.Add(rowThickness.Count);
                main += size.Width;
                maxMain = Math.Max(maxMain, main);
                rowCross = Math.Max(rowCross, size.Height);
                if(size.Width > 0)
                    rowEmpty = false;
            }
            rowThickness.Add(rowCross);
            rowOffset.Add(crossOffset);
            return new Size(maxMain, crossOffset + rowCross);
        }
        protected override Rect GetArrangeRect(int index, Size available) {
            var rect = ItemRects[index];
            int row = rowOfItem[index];
            return new Rect(rect.X, rowOffset[row], rect.Width, rowThickness[row]);
        }
    }
}
