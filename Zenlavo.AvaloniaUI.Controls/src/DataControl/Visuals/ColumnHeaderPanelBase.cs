/*
 * Horizontal panel that virtualizes one container per item, such as a column's cell or header, and
 * pins items to left or right fixed areas. The owner supplies all item data and container handling
 * through delegate properties, which must be assigned before the first layout pass. Measuring
 * works in three steps: it recycles containers of items outside the scrolled window, realizes and
 * measures the visible, fixed or current items, then deinitializes whatever is still pooled.
 * Arranging places left-fixed items, then scrolled items, then right-fixed items, and clips
 * scrolled items that slide under a fixed area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public abstract class ColumnHeaderPanelBase<ContainerType> : Panel where ContainerType : Control, ICellControl
    {
        /// <summary>
        /// The item at this index keeps its container even when scrolled out of view; -1 matches no
        /// index.
        /// </summary>
        public int CurrentContainerIndex { get; set; } = -1;
        /// <summary>
        /// Layout calls these callbacks without null checks. AfterContainerMeasured is called only
        /// for auto-width containers, and UpdateCompatibleContainer only when a pooled match is
        /// found.
        /// </summary>
        public Func<int> GetItemCount { get; set; }
        public Func<ContainerType> CreateContainer { get; set; }
        public Action<ContainerType, object> InitializeContainer { get; set; }
        public Action<ContainerType> DeInitializeContainer { get; set; }
        public Action<ContainerType, object> UpdateCompatibleContainer { get; set; }
        public Func<int, double> GetItemWidth { get; set; }
        /// <summary>
        /// Items whose mode is not None are never virtualized and take no space in the scrolled
        /// strip.
        /// </summary>
        public Func<int, FixedMode> GetFixedMode { get; set; }
        public Func<double> GetFixedLeftWidth { get; set; }
        public Func<double> GetFixedRightWidth { get; set; }
        public Func<double> GetFixedSeparatorWidth { get; set; }
        /// <summary>
        /// Keys index the realized-container dictionary, so each item needs a distinct key that
        /// stays the same between passes.
        /// </summary>
        public Func<int, object> GetItemKey { get; set; }
        public Func<object, bool> IsReusableKey { get; set; }
        public Func<object, object, bool> AreCompatibleKeys { get; set; }
        public Action<ContainerType> AfterContainerMeasured { get; set; }
        /// <summary>
        /// Turning virtualization on drops every child, separator and pool so the next measure
        /// rebuilds them. Turning it off only re-measures, and FillContainers then realizes every
        /// item.
        /// </summary>
        public bool AllowVirtualization
        {
            get => allowVirtualization;
            set
            {
                if(allowVirtualization == value)
                    return;
                allowVirtualization = value;
                if(allowVirtualization)
                    ClearContainers();
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// When false, ArrangeOverride adds Offset to every rectangle: scrolled items keep their
        /// unscrolled positions, and fixed items and separators move right by Offset.
        /// </summary>
        public bool SelfScrolling { get; set; } = true;

        double offset;
        Control fixedLeftSeparator;
        Control fixedRightSeparator;
        /// <summary>
        /// With virtualization the set of realized items depends on the offset, so a change needs a
        /// measure; without it only positions change.
        /// </summary>
        public double Offset
        {
            get => offset;
            set
            {
                if(offset == value) return;
                offset = value;
                if (AllowVirtualization)
                    InvalidateMeasure();
                else
                    InvalidateArrange();
            }
        }
        
        public void Update() {
            InvalidateMeasure();
        }

        /// <summary>
        /// Visits only realized containers; pooled containers still in Children are skipped.
        /// </summary>
        public void UpdateContainers(Action<ContainerType> action)
        {
            foreach (var container in containers.Values)
            {
                action(container);
            }
        }
        public void UpdateContainer(object key, Action<ContainerType> action)
        {
            var container = GetContainer(key);
            if (container != null)
            {
                action(container);
            }
        }

        /// <summary>
        /// Returns null for a null key or for a key with no realized container.
        /// </summary>
        public ContainerType GetContainer(object key)
        {
            if(key == null) return null;
            if(containers.TryGetValue(key, out var container))
            {
                return container;
            }
            return default;
        }

        /// <summary>
        /// Unlike UpdateContainers, this also returns pooled containers, because they stay in
        /// Children; separators are filtered out by type.
        /// </summary>
        public IReadOnlyList<ContainerType> GetAllContainers()
        {
            return Children.OfType<ContainerType>().ToList().AsReadOnly();
        }

        /// <summary>
        /// Recycling runs before filling, so containers of items that just scrolled out can serve
        /// the newly visible items in the same pass.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            UpdateFixedSeparatorsIfNeeded(availableSize);
            StoreInvisibleItems(availableSize);
            var size = FillContainers(availableSize);
            ClearFreeContainers();
            return size;
        }

        void UpdateFixedSeparatorsIfNeeded(Size availableSize)
        {
            EnsureOrRemoveFixedSeparator(GetFixedLeftWidth() > 0, ref fixedLeftSeparator, availableSize);
            EnsureOrRemoveFixedSeparator(GetFixedRightWidth() > 0, ref fixedRightSeparator, availableSize);
        }

        /// <summary>
        /// An item is visible when its span in the scrolled strip overlaps [offset, offset +
        /// width). For example, with offset 100 and width 300, an item at dx 50 with width 60 ends
        /// at 110 &gt; 100 and is kept, while one starting at dx 400 is not. Zero-width items never
        /// count as visible.
        /// </summary>
        void StoreInvisibleItems(Size availableSize)
        {
            var count = GetItemCount();
            int i = 0; double dx = 0;
            var width = availableSize.Width - GetFixedLeftWidth() - GetFixedRightWidth();
            // Starts with every realized key; keys that no current item claims, such as removed
            // columns, stay in the set and are recycled after the loop.
            var keysToRemove = containers.Keys.ToHashSet();
            while(i < count)
            {
                var currentWidth = GetItemWidth(i);
                var key = GetItemKey(i);
                var isVisibleBounds =
                     currentWidth != 0 && (dx + currentWidth > this.offset && dx < this.offset + width);
                var isFixed = GetFixedMode(i) != FixedMode.None;
                // Containers survive when virtualization is off, or when the item is current,
                // visible or fixed.
                if(AllowVirtualization && i != CurrentContainerIndex && !isVisibleBounds && !isFixed)
                {
                    if(containers.TryGetValue(key, out var container))
                    {
                        keysToRemove.Remove(key);
                        RecycleContainer(key, container);
                    }
                }
                else
                    keysToRemove.Remove(key);
                i++;
                // Fixed items sit outside the scrolled strip, so only non-fixed widths advance dx.
                if (!isFixed)
                    dx += currentWidth;
            }
            foreach (var key in keysToRemove)
            {
                RecycleContainer(key, containers[key]);
            }
        }

        /// <summary>
        /// Containers with non-reusable keys go to the free stack and can be re-initialized for any
        /// key. Reusable ones keep their old key so GetCompatibleContainer can match them.
        /// </summary>
        void RecycleContainer(object key, ContainerType container)
        {
            if(!IsReusableKey(key))
            {
                freeContainers.Push(container);
            }
            else
                reusableContainers.Add(new LayoutItem(key, container));
            containers.Remove(key);
        }

        /// <summary>
        /// Returns a width equal to the sum of non-fixed item widths plus both fixed areas, and a
        /// height equal to the tallest measured container.
        /// </summary>
        Size FillContainers(Size availableSize)
        {
            var count = GetItemCount();
            int i = 0; double dx = 0; double maxHeight = 0;
            var fixedWidth = GetFixedLeftWidth() + GetFixedRightWidth();
            var width = availableSize.Width - fixedWidth;
            while(i < count)
            {
                var currentWidth = GetItemWidth(i);
                var isVisibleBounds = 
                     currentWidth != 0 && (dx + currentWidth > this.offset && dx < this.offset + width);
                var isFixed = GetFixedMode(i) != FixedMode.None;
                if(!AllowVirtualization || isVisibleBounds || i == CurrentContainerIndex || isFixed)
                {
                    var key = GetItemKey(i);
                    var container = GetOrCreateContainer(key);
                    container.UpdateAdditionalElements();
                    // Auto-width containers are measured without limits, and the owner records the
                    // result. The width is then read again so dx and later arrangement use the
                    // updated value.
                    if(container.IsAutoWidth)
                    {
                        container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        MeasureHelper.ForceMeasureControl(container);
                        AfterContainerMeasured(container);
                        currentWidth = GetItemWidth(i);
                    }
                    else
                    {
                        container.Measure(new Size(currentWidth, double.PositiveInfinity));
                    }
                    maxHeight = Math.Max(maxHeight, container.DesiredSize.Height);
                    UpdateContainerProperties(i, container);
                }
                if (!isFixed)
                    dx += currentWidth;
                i++;
            }
            return new Size(dx + fixedWidth, maxHeight);
        }

        bool IsChildMeasureValid(Control control)
        {
            if(!control.IsMeasureValid) return false;
            foreach (Control child in control.GetVisualChildren()!)
            {
                if(!IsChildMeasureValid(child)) return false;
            }
            return true;
        }

        /// <summary>
        /// Lookup order: existing container for the key, then a compatible reusable one updated in
        /// place, then a free one deinitialized and re-initialized, then a new one. Only new
        /// containers are added to Children; pooled ones never leave it.
        /// </summary>
        ContainerType GetOrCreateContainer(object key)
        {
            if(containers.TryGetValue(key, out var container))
                return container;
            container = GetCompatibleContainer(key);
            if (container != null)
            {
                UpdateCompatibleContainer(container, key);
            }
            else
            {
                if (freeContainers.Count > 0)
                {
                    container = freeContainers.Pop();
                    DeInitializeContainer(container);
                    InitializeContainer(container, key);
                }
                else
                {
                    container = CreateContainer();
                    InitializeContainer(container, key);
                    Children.Add(container);
                }
            }
            containers[key] = container;
            return container;
        }

        /// <summary>
        /// Takes the first compatible entry in pool order and removes it from the pool.
        /// </summary>
        ContainerType GetCompatibleContainer(object key)
        {
            if(!IsReusableKey(key))
                return null;
            for (int i = 0; i < reusableContainers.Count; i++)
            {
                if (AreCompatibleKeys(key, reusableContainers[i].Key))
                {
                    var container = reusableContainers[i].Container;
                    reusableContainers.RemoveAt(i);
                    return container;
                }
            }
            return null;
        }
        /// <summary>
        /// Runs on every measure for everything left pooled. The containers stay in Children and in
        /// their pools, hidden off-screen by ArrangeOverride.
        /// </summary>
        void ClearFreeContainers()
        {
            foreach (var container in freeContainers)
            {
                DeInitializeContainer(container);
            }
            foreach (var container in reusableContainers)
            {
                DeInitializeContainer(container.Container);
            }
        }
        /// <summary>
        /// The separator fields are reset so EnsureOrRemoveFixedSeparator creates new separators,
        /// since the old ones were removed with Children.
        /// </summary>
        void ClearContainers()
        {
            Children.Clear();
            fixedLeftSeparator = null;
            fixedRightSeparator = null;
            containers.Clear();
            freeContainers.Clear();
            reusableContainers.Clear();
        }
        /// <summary>
        /// Called for every realized container on each measure, after it has been measured.
        /// </summary>
        protected virtual void UpdateContainerProperties(int index, ContainerType container)
        {
            container.UpdateContainerProperties(index);
            container.UpdateVerticalLineVisibility();
        }

        /// <summary>
        /// Uses three running positions. For example, with a fixed left width of 100, a separator
        /// width of 2 and Offset 30 under self-scrolling, the left separator spans 98 to 100 and
        /// the first scrolled item starts at 100 + 0 - 30 = 70. The right separator takes the first
        /// separatorWidth of the right area, and right-fixed items start after it.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var count = GetItemCount();
            var fixedLeftWidth = GetFixedLeftWidth();
            var fixedRightWidth = GetFixedRightWidth();
            var offset = this.SelfScrolling ? 0 : this.Offset;
            var separatorWidth = GetFixedSeparatorWidth();
            fixedLeftSeparator?.Arrange(new Rect(fixedLeftWidth - separatorWidth + offset, 0, separatorWidth, finalSize.Height));
            fixedRightSeparator?.Arrange(new Rect(DesiredSize.Width - fixedRightWidth + offset, 0, separatorWidth, finalSize.Height));
            double fixedLeftPosition = 0;
            double regularPosition = 0;
            double fixedRightPosition = 0;
            for (int i = 0; i < count; i++)
            {
                var fixedMode = GetFixedMode(i);
                var itemWidth = GetItemWidth(i);
                double pos = 0;
                if(fixedMode == FixedMode.Left)
                {
                    pos = fixedLeftPosition;
                    fixedLeftPosition += itemWidth;
                }
                else if (fixedMode == FixedMode.Right)
                {
                    pos = DesiredSize.Width - fixedRightWidth + separatorWidth + fixedRightPosition;
                    fixedRightPosition += itemWidth;
                }
                else
                {
                    pos = fixedLeftWidth + regularPosition - Offset;
                    regularPosition += itemWidth;
                }
                if (containers.TryGetValue(GetItemKey(i), out var container))
                {
                    if(fixedMode == FixedMode.None)
                    {
                        // Continuing the example, a scrolled item at 70 under a left area of 100
                        // gets a clip starting at 30 inside the container. The right clip is how
                        // far the item runs past DesiredSize.Width - fixedRightWidth.
                        var clippedLeftWidth = fixedLeftWidth > 0 ? Math.Max(fixedLeftWidth - pos, 0) : 0;
                        var clippedRightWidth = fixedRightWidth > 0 ? Math.Max(pos + itemWidth - DesiredSize.Width + fixedRightWidth, 0) : 0;
                        if(clippedLeftWidth > 0 || clippedRightWidth > 0)
                        {
                            container.Clip = new RectangleGeometry(new Rect(clippedLeftWidth, 0,
                                itemWidth - clippedLeftWidth - clippedRightWidth, finalSize.Height));
                        }
                        else
                            container.Clip = null;
                    }
                    else
                        container.Clip = null;
                    container.Arrange(new Rect(pos + offset, 0, itemWidth, finalSize.Height));
                }

            }
            // Pooled containers keep their last width and are parked left of the visible window,
            // 100 units beyond its edge.
            freeContainers.ForEach(container => container.Arrange(new Rect(-100 - this.offset - container.Bounds.Width, 0, container.Bounds.Width, finalSize.Height)));
            reusableContainers.ForEach(x => x.Container.Arrange(new Rect(-100 - this.offset - x.Container.Bounds.Width, 0, x.Container.Bounds.Width, finalSize.Height)));
            return finalSize;
        }
        /// <summary>
        /// Creates and adds the separator the first time its fixed area has a width, measures it at
        /// the separator width, and removes it when the area's width drops to zero.
        /// </summary>
        void EnsureOrRemoveFixedSeparator(bool hasFixedColumns, ref Control fixedSeparator, Size availableSize)
        {
            if(hasFixedColumns)
            {
                if(fixedSeparator == null)
                {
                    fixedSeparator = CreateSeparator();
                    Children.Add(fixedSeparator);
                }
                fixedSeparator.Measure(new Size(GetFixedSeparatorWidth(), availableSize.Height));
            }
            else
            {
                if(fixedSeparator != null)
                {
                    Children.Remove(fixedSeparator);
                    fixedSeparator = null;
                }
            }
        }
        protected abstract Control CreateSeparator();

        /// <summary>
        /// Pairs a pooled container with the key it last showed, for AreCompatibleKeys matching.
        /// </summary>
        class LayoutItem
        {
            public LayoutItem(object key, ContainerType container) { Key = key; Container = container; }
            public object Key { get; private set; }
            public ContainerType Container { get; private set; }
        }
        /// <summary>
        /// Realized containers, one for each key of an item kept or filled in the last measure.
        /// </summary>
        Dictionary<object, ContainerType> containers = new Dictionary<object, ContainerType>();
        Stack<ContainerType> freeContainers = new Stack<ContainerType>();
        List<LayoutItem> reusableContainers = new List<LayoutItem>();
        bool allowVirtualization = true;
    }
}
