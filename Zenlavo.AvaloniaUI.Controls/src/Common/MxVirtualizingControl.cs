/*
 * Virtualizes a vertical list of rows. Only the items covering the viewport get controls, which
 * are created, prepared and measured through delegates set by the owner. The control acts as a
 * logical scroller whose vertical offset, viewport and extent are counted in items. Each measure
 * pass moves the current rows into a lookup and rebuilds the row list downward from the integer
 * part of the offset; if space is left at the bottom it scrolls back up, and it sends unused
 * controls to per-recycle-key stacks. The control for the focused index is parked instead of
 * recycled, so it survives scrolling out of view. Paging and ScrollIntoView change the offset
 * directly and then run layout synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System.ComponentModel;
using Avalonia.Controls.Generators;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Common;

public class MxVirtualizingControl : Control, ILogicalScrollable
    {
        /// <summary>
        /// Records which item index a realized control shows and the key it was obtained under, so
        /// it can return to the matching recycle stack.
        /// </summary>
        private class ContainerInfo
        {
            public ContainerInfo(int index, Control container, object recycleKey)
            {
                Index = index;
                Container = container;
                RecycleKey = recycleKey;
            }
            public int Index { get; }
            public Control Container { get; }
            public object RecycleKey { get; }
        }

        /// <summary>
        /// Realized rows in top-to-bottom order; containers[0] holds item (int)vOffset, which
        /// ContainerFromIndex and TransferContainersToIndex rely on to map an index to a list
        /// position.
        /// </summary>
        List<ContainerInfo> containers = new List<ContainerInfo>();
        /// <summary>
        /// Filled only while rows are rebuilt: rows still inside the old window, keyed by index, so
        /// GetContainer can reuse them without preparing them again; whatever is left afterwards is
        /// recycled.
        /// </summary>
        Dictionary<int, ContainerInfo> visibleContainers = new Dictionary<int, ContainerInfo>();
        /// <summary>
        /// Idle controls per recycle key; they stay among this control's children and
        /// ArrangeOverride only moves them off-screen.
        /// </summary>
        Dictionary<object, Stack<Control>> recycleCache = new Dictionary<object, Stack<Control>>();
        /// <summary>
        /// Control for the focused item while that item is outside the row list, kept instead of
        /// stacked.
        /// </summary>
        ContainerInfo focusedContainer;
		/// <summary>
		/// Vertical values are in items: vOffset 3.25 means item 3 is the first row with a quarter
		/// of its height above the top; vExtent is the item count and vViewport the visible share
		/// of rows.
		/// </summary>
		double vOffset, vViewport, vExtent;
        /// <summary>
        /// Horizontal values come from measured widths and the width delegates; hOffset is only
        /// stored through Offset.
        /// </summary>
        double hOffset, hViewport, hExtent;

        /// <summary>
        /// GetItemCount, GetRecycleKey, CreateContainer and PrepareContainer are called during
        /// measure without null checks, so they must be set before the first layout. Layout checks
        /// the other delegates for null, but MoveNextPage and MovePrevPage call GetFocusedIndex
        /// directly.
        /// </summary>
        public Func<int> GetItemCount { get; set; }
        public Func<int> GetFocusedIndex { get; set; }
		public Func<int, object> GetRecycleKey { get; set; }
		public Func<int, Control> CreateContainer { get; set; }
		public Action<Control, int> PrepareContainer { get; set; }
        public Action<Control> ClearContainer { get; set; }
        public Action<Size> OnMeasure { get; set; }
        public Action OnArranged { get; set; }
        public Func<double> GetElementWidth { get; set; }
        public Func<double> GetExtentWidth { get; set; }
        public Func<double> GetFixedElementsWidth { get; set; }

        protected override Size MeasureOverride(Size availableSize)
		{
            OnMeasure?.Invoke(availableSize);
			// The cast truncates to the first row's index; the hidden fraction is applied to the
			// running height below.
			int firstIndex = (int)vOffset;
            // Uses the previous vViewport to decide which current rows can be reused.
            RetainVisibleContainers(vOffset);
			double height = 0;
			// Stops once the bottom edge reaches the available height or the items run out; with
			// infinite height every item is realized.
			while(height < availableSize.Height && firstIndex < GetItemCount())
			{
                object recycleKey = GetRecycleKey(firstIndex);
                var container = GetContainer(availableSize.Width, firstIndex, recycleKey);
                // The running height starts at the negative hidden part of the first row, so it
                // tracks the bottom edge: vOffset 3.25 with 20-pixel rows gives round(20 × -0.25)
                // = -5, then 15 after the add.
                if(containers.Count == 0) 
                    height = Math.Round(container.DesiredSize.Height * (firstIndex - vOffset));
                height += container.DesiredSize.Height;
                containers.Add(new ContainerInfo(firstIndex, container, recycleKey));
                ++firstIndex;
            }
			// If the items ran out before the height was filled, the offset moves back so that
			// earlier items fill the space.
			CorrectOffsetIfNeeded(height, availableSize);
            // Kept rows that were not reused above go to the stacks, or are parked if focused.
            RecycleExcessiveContainers();
            EnsureFocusedItem(availableSize.Width);
            // ClearContainer runs on every idle control in each pass, before any of them is
            // prepared again.
            ClearRecycledContainers();
            return CalcDesiredSizeAndUpdateScrollProperties(availableSize);
        }

        private void EnsureFocusedItem(double width)
        {
            if (GetFocusedIndex == null)
                return;
            int index = GetFocusedIndex();
            if (index < 0)
                return;
            // The lower bound is vOffset - 1, so with an integer offset the item just above the
            // first row also counts as covered and gets no parked control.
            if (index >= vOffset - 1 && index < vOffset + containers.Count)
                return;

            var recycleKey = GetRecycleKey(index);
            // If a control is already parked for this index, GetContainer hands it back prepared
            // again, and it is parked anew below.
            var container = GetContainer(width, index, recycleKey);
            focusedContainer = new ContainerInfo(index, container, recycleKey);
        }

        void ClearRecycledContainers()
        {
            if (ClearContainer == null)
                return;
            IterateRecycledContainers(ClearContainer);

        }
        void IterateRecycledContainers(Action<Control> action)
        {
            foreach(var cache in recycleCache.Values)
                foreach(var container in cache)
                    action(container);
        }

        /// <summary>
        /// Returns a measured control for itemIndex. It is taken, in this order, from a kept row
        /// with the same index (not prepared again), the parked focused control, the stack for
        /// recycleKey, or a new control added as a logical and visual child. Measuring with
        /// infinite height lets each row report its natural height, which all offset math uses.
        /// </summary>
        Control GetContainer(double availableWidth, int itemIndex, object recycleKey)
        {
            Control GetOrCreateContainer(int index, object g, Dictionary<int, ContainerInfo> visibleItems)
            {
                if(visibleItems != null && visibleItems.TryGetValue(index, out var container))
                {
                    // Removing the entry marks it as used, so RecycleExcessiveContainers will not
                    // recycle it.
                    visibleItems.Remove(index);
                    return container.Container;
                }
                if(focusedContainer != null && index == focusedContainer.Index)
                {
                    Control result = focusedContainer.Container;
                    focusedContainer = null;
                    // Parked by index: after a data change another item may hold that index.
                    PrepareContainer(result, itemIndex);
                    return result;
                }

                if(recycleCache.TryGetValue(g, out var cache))
                {
                    if(cache.Count > 0)
                    {
                        var control = cache.Pop();
                        PrepareContainer(control, itemIndex);
                        Utils.MeasureHelper.ForceMeasureControl(control);
                        return control;
                    }
                }
                var newContainer = CreateContainer(index);
                PrepareContainer(newContainer, itemIndex);
                LogicalChildren.Add(newContainer);
                VisualChildren.Add(newContainer);
                return newContainer;
            }
            var c = GetOrCreateContainer(itemIndex, recycleKey, visibleContainers);
			c.Measure(new Size(availableWidth, double.PositiveInfinity));
            return c;
        }
        /// <summary>
        /// currentOffset is the bottom edge of the last row. While space remains, the loop first
        /// uncovers the hidden part of the top row, then inserts earlier items at the front and
        /// scrolls up by up to one row each. Example: 100 px high, 20-px rows, 10 items, vOffset
        /// 8.5: rows 8–9 end at 30, leaving 70; vOffset drops to 8, then items 7, 6 and 5 are
        /// inserted, ending at vOffset 5 with rows 5–9.
        /// </summary>
        void CorrectOffsetIfNeeded(double currentOffset, Size availableSize)
		{
            var freespace = availableSize.Height - currentOffset;
            if(freespace <= 0)
                return;

            while(true)
			{
				var firstContainer = containers.FirstOrDefault();
                if(firstContainer != null)
				{
                    if(firstContainer.Container.DesiredSize.Height > 0)
                    {
                        // For an inserted row vOffset - Index is at least 1, so the step is a
                        // whole row height unless less space is left.
                        var step = Math.Min(Math.Round(firstContainer.Container.DesiredSize.Height * (vOffset - firstContainer.Index)), freespace);
                        freespace -= step;
                        vOffset -= step / firstContainer.Container.DesiredSize.Height;                        
                    }
				}

                // Clamping to the item count keeps the index valid if vOffset lies beyond the end;
                // reaching item 0 ends the loop.
                var nextIndex = Math.Min((int)vOffset, GetItemCount()) - 1;
                if(freespace == 0 || nextIndex < 0)
                    break;

                var recycleKey = GetRecycleKey(nextIndex);
                var container = GetContainer(availableSize.Width, nextIndex, recycleKey);
                containers.Insert(0, new ContainerInfo(nextIndex, container, recycleKey));
            }
		}
        /// <summary>
        /// The height starts at the negative hidden part of the first row, and each row adds the
        /// share of it inside the available height to the viewport. Example: 20-px rows, vOffset
        /// 3.25, 50 px: rows 3, 4 and 5 give 0.75, 1 and 0.75, so vViewport is 2.5 and the returned
        /// height is the last bottom edge, 55.
        /// </summary>
        Size CalcDesiredSizeAndUpdateScrollProperties(Size availableSize)
		{
            double newViewport = 0;
			double height = 0;
            if(containers.Count > 0)
				height = Math.Round(containers[0].Container.DesiredSize.Height * ((int)vOffset - vOffset));
            double width = 0;
            foreach(var item in containers)
			{
				var container = item.Container;
                width = Math.Max(container.DesiredSize.Width, width);
                // The part cut off above the top plus the part past the bottom.
                var outOffset = Math.Max(0, -height) + Math.Max(0, height + container.DesiredSize.Height - availableSize.Height);
				newViewport += (container.DesiredSize.Height - outOffset) / container.DesiredSize.Height;
                height += container.DesiredSize.Height;
            }
			UpdateScrollProperties(width, availableSize.Width, newViewport);
            return new Size(width, height);
        }
        /// <summary>
        /// Stores the new value and sets changed only when it differs by exact comparison; changed
        /// is never reset here, so one flag collects several calls.
        /// </summary>
        internal static void CheckChanged(ref double value, Func<double> getNewValue, ref bool changed)
		{
			double newValue = getNewValue(); 
			if(value == newValue)
				return;
			value = newValue;
			changed = true;
		}

		/// <summary>
		/// ScrollInvalidated is raised once, and only if one of the four values changed.
		/// </summary>
		void UpdateScrollProperties(double desiredWidth, double availableWidth, double newViewport)
		{
			bool changed = false;
            CheckChanged(ref vViewport, () => newViewport, ref changed);
			double fixedElementsWidth = GetFixedElementsWidth != null ? GetFixedElementsWidth() : 0;
            // With unbounded width the desired width is used as is, without subtracting the fixed
            // elements width.
            CheckChanged(ref hViewport, () => double.IsInfinity(availableWidth) ? desiredWidth : availableWidth - fixedElementsWidth, ref changed);
            CheckChanged(ref hExtent, () => GetExtentWidth != null ? GetExtentWidth() : desiredWidth, ref changed);
            CheckChanged(ref vExtent, () => GetItemCount(), ref changed);
            if(changed)
                RaiseScrollInvalidated();
		}
		/// <summary>
		/// Empties the row list: rows whose index lies in [floor(offset), ceil(offset + vViewport))
		/// move to visibleContainers for reuse, and the rest are recycled. Example: offset 3.25 and
		/// vViewport 2.5 keep rows 3 to 5.
		/// </summary>
		void RetainVisibleContainers(double offset)
		{
            RecycleFocusedContainerIfNeeded();
			if(containers.Count == 0)
                return;
			for(int i = 0; i < containers.Count; ++i)
			{
				var container = containers[i];
                if(container.Index >= Math.Floor(offset) && container.Index < Math.Ceiling(offset + vViewport))
                    visibleContainers[container.Index] = container;
                else RecycleContainer(container);
            }
			containers.Clear();
		}
        void RecycleFocusedContainerIfNeeded()
        {
            var container = focusedContainer;
            if(container == null)
                return;
            if(GetFocusedIndex == null)
                return;
            // A parked control stays parked only while it belongs to the focused index and that
            // index still maps to the same recycle key; otherwise it goes to a stack.
            if(container.Index == GetFocusedIndex() && Equals(container.RecycleKey, GetRecycleKey(container.Index)))
                return;

            RecycleContainerCore(container);
            focusedContainer = null;
        }
        void RecycleContainer(ContainerInfo container)
        {
            // The focused row is parked instead of stacked, which replaces any control already
            // parked.
            if(GetFocusedIndex != null && container.Index == GetFocusedIndex())
            {
                focusedContainer = container;
                return;
            }
            RecycleContainerCore(container);
        }
        void RecycleContainerCore(ContainerInfo container)
        {
            if(!recycleCache.TryGetValue(container.RecycleKey, out var recycledContainers))
            {
                recycledContainers = new Stack<Control>();
                recycleCache[container.RecycleKey] = recycledContainers;
            }
            recycledContainers.Push(container.Container);
        }
        void RecycleExcessiveContainers()
		{
			foreach(var kv in visibleContainers)
                RecycleContainer(kv.Value);
            visibleContainers.Clear();
        }

        /// <summary>
        /// Stacks rows downward from the negative hidden part of the first row. Each row is as wide
        /// as the larger of the final width and GetElementWidth, or hExtent when that delegate is
        /// missing. ZIndex follows list position.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
		{
            double height = 0;
			double arrangeWidth = GetElementWidth != null ? GetElementWidth() : hExtent;
			for(int i = 0; i < containers.Count; ++i)
			{
				var container = containers[i].Container;
                if(i == 0)
					height = Math.Round(container.DesiredSize.Height * ((int)vOffset - vOffset));
                container.Arrange(new Rect(0, height, Math.Max(finalSize.Width, arrangeWidth), container.DesiredSize.Height));
                height += container.DesiredSize.Height;
                container.ZIndex = i;
            }

            // The parked and idle controls are still children, so they are arranged as well, above
            // the top edge.
            if(focusedContainer != null)
                ArrangeAsRecycled(finalSize, focusedContainer.Container, arrangeWidth);
            IterateRecycledContainers((x) => ArrangeAsRecycled(finalSize, x, arrangeWidth));

            OnArranged?.Invoke();
            return finalSize;
		}
        public Control ContainerFromIndex(int index)
        {
            return ContainerFromIndex(index, true);
        }
        /// <summary>
        /// Maps an index to a list position by assuming containers[0] holds item (int)vOffset: with
        /// vOffset 3.25 and four rows, index 5 is containers[2], and indexes outside 3–6 return
        /// null.
        /// </summary>
        Control ContainerFromIndex(int index, bool checkFocusedRow)
        {
            if (checkFocusedRow && focusedContainer != null && focusedContainer.Index == index)
                return focusedContainer.Container;
            var firstIndex = (int)vOffset;
            if(index < firstIndex || index > firstIndex + containers.Count - 1)
                return null;
            return containers[index - firstIndex].Container;
        }
        /// <summary>
        /// Sends every row to the stacks so the next measure prepares all of them again. Pushing
        /// from last to first leaves the top row's control on top of its stack, so it is popped
        /// first. With keepFocusedContainer the focused row is parked instead; otherwise the parked
        /// control is stacked too.
        /// </summary>
        public void RefreshItems(bool keepFocusedContainer = true)
        {
            for (int i = containers.Count - 1; i >= 0; --i)
            {
                var container = containers[i];
                if (keepFocusedContainer)
                    RecycleContainer(container);
                else
                    RecycleContainerCore(container);
            }

            if (!keepFocusedContainer && focusedContainer != null)
            {
                RecycleContainerCore(focusedContainer);
                focusedContainer = null;
            }

            containers.Clear();
            InvalidateMeasure();
        }
        public IEnumerable<Control> GetContainers(bool includeInvisible)
        {
            // Rows, any rows still held for reuse, idle controls when includeInvisible is set, and
            // the parked focused control if there is one.
            var result = containers.Select(x => x.Container).Concat(visibleContainers.Values.Select(x => x.Container)).Concat(
                    includeInvisible ? recycleCache.SelectMany(x => x.Value) : Enumerable.Empty<Control>()
                );
            return focusedContainer == null ? result : result.Concat(new[] { focusedContainer.Container });
        }
        /// <summary>
        /// A row cut off at the top is aligned to the top by setting vOffset to its index. A row
        /// past the bottom scrolls down by the overflow, turning pixels into items with each row's
        /// height. Example: vOffset 3.25, 20-px rows, the first row's bottom at 15 and 8 px of
        /// overflow: vOffset grows by 8/20 to 3.65.
        /// </summary>
        void MakeContainerVisible(Control container, int index)
        {
            if(container.Bounds.Y < 0)
            {
                vOffset = index;
                RaiseScrollInvalidated();
                return;
            }

            if(container.Bounds.Bottom > Bounds.Bottom)
            {
                var step = container.Bounds.Bottom - Bounds.Bottom;
                int i = 0;
                while(step > 0)
                {
                    var currentContainer = containers[i].Container;
                    var containerStep = Math.Min(currentContainer.Bounds.Bottom, step);
                    vOffset += containerStep / currentContainer.Bounds.Height;
                    step -= containerStep;
                    ++i;
                }
                RaiseScrollInvalidated();
            }
        }
        /// <summary>
        /// Items above the offset are aligned to the top; items below become the bottom row.
        /// </summary>
        void ScrollToIndex(int index)
		{
            if(index < vOffset)
                vOffset = index;
			else
			{
                TransferContainersToIndex(index);
                ScrollToBottomContainer(index);
			}
            RaiseScrollInvalidated();
        }
        void TransferContainersToIndex(int index)
        {
            // How far index lies past the last row, capped at the row count. Example: rows 3–7 and
            // index 9 give min(5, 2) = 2, so rows 3 and 4 are recycled and 8 and 9 appended; for
            // index 100 all five go and 96–100 are appended.
            int transferedCount = Math.Min(containers.Count, index - (int)vOffset - containers.Count + 1);
            for (int i = 0; i < transferedCount; ++i)
            {
                RecycleContainer(containers[0]);
                containers.RemoveAt(0);
            }

            for (int i = transferedCount - 1; i >= 0; --i)
            {
                var containerIndex = index - i;
                var recycleKey = GetRecycleKey(containerIndex);
                var container = GetContainer(Bounds.Width, containerIndex, recycleKey);
                containers.Add(new ContainerInfo(containerIndex, container, recycleKey));
            }
        }
        /// <summary>
        /// Bottom-aligns item index. Rows after it are recycled, then the bounds' height is filled
        /// upward from it, creating earlier rows at the front once the list runs out.
        /// availableHeight counts the front rows not yet covered and may end fractional. Example:
        /// 50 px, 20-px rows 5–9, index 9: rows 9, 8 and half of 7 use the space, leaving 2.5, so
        /// vOffset becomes 7.5, vViewport 2.5, and rows 5 and 6 are recycled.
        /// </summary>
        void ScrollToBottomContainer(int index)
        {
            while (true)
            {
                int lastContainerIndex = containers.Count - 1;
                var lastContainer = containers[lastContainerIndex];
                if (lastContainer.Index <= index)
                    break;
                RecycleContainer(lastContainer);
                containers.RemoveAt(lastContainerIndex);
            }

            var freeSpace = Bounds.Height;
            double availableHeight = containers.Count;
            while (freeSpace > 0 && index >= 0)
            {
                Control container = null;
                if (availableHeight > 0)
                    container = containers[(int)availableHeight - 1].Container;
                else
                {
                    var recycleKey = GetRecycleKey(index);
                    container = GetContainer(Bounds.Width, index, recycleKey);
                    containers.Insert(0, new ContainerInfo(index, container, recycleKey));
                    availableHeight++;
                }
                var containerStep = Math.Min(freeSpace, container.DesiredSize.Height);
                freeSpace -= containerStep;
                availableHeight -= containerStep / container.DesiredSize.Height;
                // index walks up in step with the rows, which relies on the list being contiguous
                // and ending at index.
                --index;
            }
            vOffset = containers.First().Index + availableHeight;
            vViewport = containers.Count - availableHeight;
            for (int i = 0; i < (int)availableHeight; ++i)
            {
                var container = containers[0];
                RecycleContainer(container);
                containers.RemoveAt(0);
            }
        }
        /// <summary>
        /// Returns the index focus should move to. If the focused row is visible and the last
        /// visible row is below it, that row is returned without scrolling: vOffset 7.5 and
        /// vViewport 2.5 give (int)10 - 1 = 9. Otherwise the focused row goes to the top, and
        /// layout runs at once to refresh vViewport. The last row of that page is then
        /// bottom-aligned and returned. With at most one row visible, focus moves one item down,
        /// capped at the last item.
        /// </summary>
        public int MoveNextPage()
        {
            var focusedIndex = GetFocusedIndex();
            if (vViewport > 1)
            {
                if (IsInViewport(focusedIndex))
                {
                    int newIndex = (int)(vOffset + vViewport) - 1;
                    if (newIndex > focusedIndex)
                        return newIndex;
                }
                vOffset = focusedIndex;
                InvalidateMeasure();
                UpdateLayout();
                focusedIndex = (int)(vOffset + vViewport) - 1;
                ScrollToBottomContainer(focusedIndex);
            }
            else
            {
                focusedIndex = Math.Min((int)vExtent - 1, focusedIndex + 1);
                FillContainersBackward(focusedIndex);
            }
            RaiseScrollInvalidated();
            return focusedIndex;
        }
        /// <summary>
        /// If the focused row is visible but is not the first fully visible row, that row,
        /// ceil(vOffset) (8 for vOffset 7.5), is returned without scrolling. Otherwise the rows are
        /// rebuilt so the focused row ends at the bottom; with at most one row visible, the offset
        /// moves up one item instead. Layout then runs at once, and the first fully visible row is
        /// returned.
        /// </summary>
        public int MovePrevPage()
        {
            var focusedIndex = GetFocusedIndex();
            if (focusedIndex == 0)
                vOffset = 0;
            else if (vViewport > 1)
            {
                if (IsInViewport(focusedIndex))
                {
                    int newIndex = (int)Math.Ceiling(vOffset);
                    if (newIndex != focusedIndex)
                        return newIndex;
                }
                FillContainersBackward(focusedIndex);
            }
            else vOffset = Math.Max(0, focusedIndex - 1);
            InvalidateMeasure();
            UpdateLayout();
            RaiseScrollInvalidated();
            return (int)Math.Ceiling(vOffset);
        }
        /// <summary>
        /// Rebuilds rows upward from bottomIndex until the bounds' height is covered. If the top
        /// row only partly fits, vOffset starts at the next row, so the page begins on a whole row;
        /// if all items above fit, vOffset is 0. Example: 50 px, 20-px rows, bottomIndex 9: rows 9,
        /// 8 and 7 reach 60, so vOffset becomes 8.
        /// </summary>
        void FillContainersBackward(int bottomIndex)
        {
            double realViewportSize = Math.Ceiling(vViewport);
            var backwardOffset = bottomIndex - realViewportSize;
            RetainVisibleContainers(backwardOffset);

            double height = 0;
            var index = bottomIndex;
            while (height < Bounds.Height && index >= 0)
            {
                var recycleKey = GetRecycleKey(index);
                var container = GetContainer(Bounds.Width, index, recycleKey);
                height += container.DesiredSize.Height;
                containers.Insert(0, new ContainerInfo(index, container, recycleKey));
                --index;
            }

            if (height < Bounds.Height)
                vOffset = 0;
            else
            {
                if (height > Bounds.Height)
                    vOffset = containers.First().Index + 1;
                else
                    vOffset = containers.First().Index;
            }
            RecycleExcessiveContainers();
        }

        bool IsInViewport(int rowIndex)
        {
            // The partly hidden top row counts as visible: vOffset 7.5 with vViewport 2.5 covers
            // rows 7 to 9.
            return rowIndex >= (int)vOffset && rowIndex < vOffset + vViewport;
        }
        /// <summary>
        /// Only vertical scrolling; the setters ignore their value.
        /// </summary>
        public bool CanHorizontallyScroll { get { return false; } set { } }
        public bool CanVerticallyScroll { get { return true; } set { } }
        public bool IsLogicalScrollEnabled { get { return true; } }
        /// <summary>
        /// One scroll step is one item vertically and 16 units horizontally.
        /// </summary>
        public Size ScrollSize { get { return new Size(16, 1); } }
        public Size PageScrollSize { get { return new Size(hViewport, vViewport); } }
        public Size Extent { get { return new Size(hExtent, vExtent); } }
        /// <summary>
        /// Setting the offset only stores it; the next MeasureOverride builds rows from it.
        /// </summary>
        public Vector Offset { get { return new Vector(hOffset, vOffset); } set { hOffset = value.X; vOffset = value.Y; InvalidateMeasure(); } }
        public Size Viewport { get { return new Size(hViewport, vViewport); } }
        public event EventHandler ScrollInvalidated;

        /// <summary>
        /// Reports success without changing the offset.
        /// </summary>
        public bool BringIntoView(Control target, Rect targetRect)
        {
            return true;
        }
        public void ScrollIntoView(int index)
        {
            // Indexes outside the item count are ignored. The lookup skips the parked focused
            // control, so only listed rows are adjusted in place; otherwise the window moves to
            // the index if any rows exist. UpdateLayout applies the result before returning.
            if(index < 0 || index >= vExtent)
                return;
            var containerForIndex = ContainerFromIndex(index, false);
            if(containerForIndex != null)
                MakeContainerVisible(containerForIndex, index);
            else if(containers.Count > 0)
                ScrollToIndex(index);
            UpdateLayout();
        }
        public Control GetControlInDirection(Avalonia.Input.NavigationDirection direction, Control from)
        {
            return null;
        }
        public void RaiseScrollInvalidated(EventArgs e)
        {
            ScrollInvalidated?.Invoke(this, e);
        }
        void RaiseScrollInvalidated()
        {
            RaiseScrollInvalidated(EventArgs.Empty);
        }
	
/// <summary>
/// Places a control fully above the top edge, 100 units beyond its own height, at the same width as
/// the rows.
/// </summary>
internal static void ArrangeAsRecycled(Size finalSize, Control control, double arrangeWidth)
        {
            control.Arrange(new Rect(0, -100 - control.DesiredSize.Height, Math.Max(finalSize.Width, arrangeWidth), control.DesiredSize.Height));
        }
     }
