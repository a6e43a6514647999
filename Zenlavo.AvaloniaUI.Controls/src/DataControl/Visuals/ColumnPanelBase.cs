/*
 * A horizontal panel that shows one container per column, keeps left and right fixed columns in
 * place, scrolls the rest by Offset and, while virtualization is on, recycles containers of
 * columns outside the viewport. Each measure runs in a set order: it updates the fixed separators,
 * recycles containers that are no longer needed, creates or reuses containers for the columns that
 * must be shown, then deinitializes unused ones. Arrange places left-fixed, scrolling and
 * right-fixed columns, clips scrolling columns that pass under a fixed region and moves pooled
 * containers out of view. All column data comes from the delegate properties, which are called
 * without null checks, so each must be set before layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    /// <summary>
    /// ContainerType must be a Control that is also an ICellControl; subclasses only supply the
    /// separator control.
    /// </summary>
    public abstract class ColumnPanelBase<ContainerType> : Panel
        where ContainerType : Control, ICellControl
    {
        bool allowVirtualization = true;
        double offset = 0;

        /// <summary>
        /// Holds containers that are currently assigned to an item key. Keys go into a Dictionary,
        /// so GetItemKey must not return null and must return keys with stable equality.
        /// </summary>
        private Dictionary<object, ContainerType> containers = new Dictionary<object, ContainerType>();
        /// <summary>
        /// Containers whose keys are not reusable; any key can take one after DeInitializeContainer
        /// and InitializeContainer.
        /// </summary>
        private Stack<ContainerType> freeContainers = new Stack<ContainerType>();
        /// <summary>
        /// Containers with reusable keys, kept with their old key so that a compatible key can take
        /// one with only UpdateCompatibleContainer.
        /// </summary>
        private List<LayoutItem> reusableContainers = new List<LayoutItem>();

        /// <summary>
        /// The item at this index always gets a container and is never recycled, even when it is
        /// out of view; the default of -1 matches no index.
        /// </summary>
        public int CurrentContainerIndex { get; set; } = -1;
        private Control? fixedLeftSeparator;
        private Control? fixedRightSeparator;

        public Func<int> GetItemCount { get; set; }
        public Func<ContainerType> CreateContainer { get; set; }
        public Action<ContainerType, object> InitializeContainer { get; set; }
        public Action<ContainerType> DeInitializeContainer { get; set; }
        public Action<ContainerType, object> UpdateCompatibleContainer { get; set; }
        public Func<int, double> GetItemWidth { get; set; }
        public Func<int, FixedMode> GetFixedMode { get; set; }
        public Func<double> GetFixedLeftWidth { get; set; }
        public Func<double> GetFixedRightWidth { get; set; }
        public Func<double> GetFixedSeparatorWidth { get; set; }
        public Func<int, object> GetItemKey { get; set; }
        public Func<object, bool> IsReusableKey { get; set; }
        public Func<object, object, bool> AreCompatibleKeys { get; set; }
        public Action<ContainerType> AfterContainerMeasured { get; set; }

        protected abstract Control CreateSeparator();

        /// <summary>
        /// Turning virtualization on removes every child so that the next measure rebuilds them
        /// with recycling; turning it off keeps the existing containers and lets the next measure
        /// create the rest.
        /// </summary>
        public bool AllowVirtualization
        {
            get => allowVirtualization;
            set
            {
                if (allowVirtualization == value)
                    return;

                allowVirtualization = value;

                if (allowVirtualization)
                    ClearContainers();

                InvalidateMeasure();
            }
        }

        /// <summary>
        /// With virtualization the set of visible columns changes, so a new measure is needed;
        /// without it every container already exists and only the positions move, so a new arrange
        /// is enough.
        /// </summary>
        public double Offset
        {
            get => offset;
            set
            {
                if (offset == value)
                    return;

                offset = value;

                if (AllowVirtualization)
                    InvalidateMeasure();
                else
                    InvalidateArrange();
            }
        }


        public void Update()
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// Only containers assigned to a key are visited; pooled containers are skipped.
        /// </summary>
        public void UpdateContainers(Action<ContainerType> action)
        {
            foreach (var container in containers.Values)
                action.Invoke(container);
        }

        public void UpdateContainer(object key, Action<ContainerType> action)
        {
            var container = GetContainer(key);
            if (container != null)
                action.Invoke(container);
        }

        public ContainerType? GetContainer(object key)
        {
            if (key == null)
                return null;

            if(containers.TryGetValue(key, out var container))
                return container;

            return null;
        }

        /// <summary>
        /// Unlike the keyed dictionary, this also returns pooled containers that are still children
        /// of the panel.
        /// </summary>
        public IReadOnlyList<ContainerType> GetAllContainers()
        {
            return Children.OfType<ContainerType>().ToList().AsReadOnly();
        }

        /// <summary>
        /// Recycling runs before filling so that containers freed in this pass can serve newly
        /// visible columns in the same pass; anything left in the pools afterwards is
        /// deinitialized.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            UpdateFixedSeparatorsIfNeeded(availableSize);

            StoreInvisibleItems(availableSize);

            var result = FillContainers(availableSize);

            ClearFreeContainers();
            return result;
        }

        private void UpdateFixedSeparatorsIfNeeded(Size availableSize)
        {
            // A separator exists only while its side has a positive fixed width; it is created and
            // added on demand, and removed once that width drops to zero.
            var hasFixedColumns = GetFixedLeftWidth() > 0;
            UpdateFixedSeparator(hasFixedColumns, ref fixedLeftSeparator, availableSize);

            hasFixedColumns = GetFixedRightWidth() > 0;
            UpdateFixedSeparator(hasFixedColumns, ref fixedRightSeparator, availableSize);

            void UpdateFixedSeparator(bool hasFixedColumns, ref Control? fixedSeparator, Size availableSize)
            {
                if (hasFixedColumns)
                {
                    if (fixedSeparator == null)
                    {
                        fixedSeparator = CreateSeparator();
                        Children.Add(fixedSeparator);
                    }
                    fixedSeparator.Measure(new Size(GetFixedSeparatorWidth(), availableSize.Height));
                }
                else if(fixedSeparator != null)
                {
                    Children.Remove(fixedSeparator);
                    fixedSeparator = null;
                }
            }
        }

        /// <summary>
        /// Walks the items with x as the running total of non-fixed widths. With offset 100 and a
        /// viewport of 300, an item at x 50 with width 60 ends at 110, past 100, so it is visible;
        /// an item at x 400 does not start before 400, so it is not. Items with zero width are
        /// never visible.
        /// </summary>
        private void StoreInvisibleItems(Size availableSize)
        {
            var itemCount = GetItemCount();
            var itemIndex = 0;
            var x = 0.0;
            var containerViewport = availableSize.Width - GetFixedLeftWidth() - GetFixedRightWidth();
            // Starts as every assigned key; each key reached by an item is removed, so the keys
            // that remain are no longer produced by any item and are recycled after the loop.
            var invisibleKeys = containers.Keys.ToHashSet();

            while (itemIndex < itemCount)
            {
                var itemWidth = GetItemWidth(itemIndex);
                var itemKey = GetItemKey(itemIndex);
                var isVisible = itemWidth != 0 && x + itemWidth > offset && x < offset + containerViewport;
                var isFixed = GetFixedMode(itemIndex) != FixedMode.None;
                var canReuse = AllowVirtualization && itemIndex != CurrentContainerIndex && !isVisible && !isFixed;

                if (canReuse)
                {
                    if (containers.TryGetValue(itemKey, out var container))
                    {
                        invisibleKeys.Remove(itemKey);
                        RecycleContainer(itemKey, container);
                    }
                }
                else
                {
                    invisibleKeys.Remove(itemKey);
                }

                itemIndex++;

                // Fixed columns sit outside the scrolling area, so they do not move later columns.
                if (!isFixed)
                    x += itemWidth;
            }

            foreach (var key in invisibleKeys)
            {
                RecycleContainer(key, containers[key]);
            }
        }

        /// <summary>
        /// Removing the key from the dictionary ends the assignment, but the container stays a
        /// child of the panel.
        /// </summary>
        private void RecycleContainer(object key, ContainerType container)
        {
            if (!IsReusableKey(key))
                freeContainers.Push(container);
            else
                reusableContainers.Add(new LayoutItem(key, container));

            containers.Remove(key);
        }

        /// <summary>
        /// Gives a container to each visible, current or fixed item, or to every item when
        /// virtualization is off. It returns the sum of the non-fixed widths plus both fixed widths
        /// as the width, and the largest desired height among the measured containers as the
        /// height.
        /// </summary>
        private Size FillContainers(Size availableSize)
        {
            var itemCount = GetItemCount();

            var itemIndex = 0;
            var x = 0.0;
            var desiredHeight = 0.0;
            var fixedWidth = GetFixedLeftWidth() + GetFixedRightWidth();
            var containerViewport = availableSize.Width - fixedWidth;


            while (itemIndex < itemCount)
            {
                var itemWidth = GetItemWidth(itemIndex);
                var shouldCreateContainer = itemWidth != 0 && x + itemWidth > offset && x < offset + containerViewport;
                var isFixed = GetFixedMode(itemIndex) != FixedMode.None;

                if (!AllowVirtualization || shouldCreateContainer || itemIndex == CurrentContainerIndex || isFixed)
                {
                    var itemKey = GetItemKey(itemIndex);
                    var container = GetOrCreateContainer(itemKey);
                    container.UpdateAdditionalElements();
                    // An auto-width container is measured without limits, then the width is read
                    // again after AfterContainerMeasured, so x moves on by the width reported
                    // after measuring.
                    if (container.IsAutoWidth)
                    {
                        container.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                        Utils.MeasureHelper.ForceMeasureControl(container);
                        AfterContainerMeasured(container);
                        itemWidth = GetItemWidth(itemIndex);
                    }
                    else
                        container.Measure(new Size(itemWidth, Double.PositiveInfinity));
                    

                    desiredHeight = Math.Max(desiredHeight, container.DesiredSize.Height);
                    container.UpdateContainerProperties(itemIndex);
                }

                if (!isFixed)
                    x += itemWidth;

                itemIndex++;
            }

            return new Size(x + fixedWidth, desiredHeight);
        }

        /// <summary>
        /// Returns false if the control or any of its visual descendants has an invalid measure,
        /// checking depth-first.
        /// </summary>
        bool IsChildMeasureValid(Control control)
        {
            if (!control.IsMeasureValid)
                return false;

            foreach (var item in control.GetVisualChildren().Cast<Control>())
            {
                if (!IsChildMeasureValid(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Lookup order: the current assignment, then a compatible reusable container, then the
        /// free stack, then a new container. Only a new container is added to Children; reused ones
        /// are already children.
        /// </summary>
        ContainerType GetOrCreateContainer(object key)
        {
            if (containers.TryGetValue(key, out var container))
                return container;

            container = GetCompatibleContainer(key);
            if (container != null)
                UpdateCompatibleContainer(container, key);
            else if (freeContainers.Count > 0)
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

            containers[key] = container;

            return container;
        }

        /// <summary>
        /// A linear first-match search; the match is removed from the list so it cannot be handed
        /// out twice.
        /// </summary>
        ContainerType? GetCompatibleContainer(object key)
        {
            if (!IsReusableKey(key))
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
        /// Leftover containers are deinitialized but stay in their pools and in Children, so later
        /// measures can still take them.
        /// </summary>
        private void ClearFreeContainers()
        {
            foreach (var container in freeContainers)
                DeInitializeContainer(container);

            foreach (var item in reusableContainers)
                DeInitializeContainer(item.Container);
        }

        /// <summary>
        /// The separators are removed along with all other children, so their fields are reset and
        /// the next measure creates them again.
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

        protected override Size ArrangeOverride(Size finalSize)
        {
            var items = GetItemCount();
            var fixedLeftWidth = GetFixedLeftWidth();
            var fixedRightWidth = GetFixedRightWidth();
            var separatorWidth = GetFixedSeparatorWidth();
            // The left separator lies over the last separatorWidth of the left fixed region, while
            // the right separator starts at the left edge of the right fixed region, measured from
            // DesiredSize rather than finalSize.
            fixedLeftSeparator?.Arrange(new Rect(fixedLeftWidth - separatorWidth, 0, separatorWidth, finalSize.Height));
            fixedRightSeparator?.Arrange(new Rect(DesiredSize.Width - fixedRightWidth, 0, separatorWidth, finalSize.Height));


            double x = 0, fixedLeftX = 0, fixedRightX = 0;
            for (int i = 0; i < items; i++)
            {
                var fixedMode = GetFixedMode(i);
                var itemWidth = GetItemWidth(i);

                var arrangePositionX = 0.0;
                if (fixedMode == FixedMode.Left)
                {
                    arrangePositionX = fixedLeftX;
                    fixedLeftX += itemWidth;
                }
                else if(fixedMode == FixedMode.Right)
                {
                    // Right-fixed columns start after the separator: with a desired width of 800,
                    // a right width of 100 and a separator of 2, the first one is placed at 702.
                    arrangePositionX = DesiredSize.Width - fixedRightWidth + separatorWidth + fixedRightX;
                    fixedRightX += itemWidth;
                }
                else
                {
                    // Scrolling columns start after the left fixed region and shift by Offset:
                    // with a left width of 120, x of 300 and an Offset of 250, the column is
                    // placed at 170.
                    arrangePositionX = fixedLeftWidth + x - Offset;
                    x += itemWidth;
                }

                if (containers.TryGetValue(GetItemKey(i), out ContainerType? container))
                {
                    if(fixedMode == FixedMode.None)
                    {
                        // Cuts off the parts that lie under a fixed region: with a left width of
                        // 120, a column at 90 with width 80 gets clipX1 of 30 and a clip 50 wide
                        // starting at 30. clipX2 works the same way against the right fixed
                        // region.
                        var clipX1 = fixedLeftWidth > 0 ? Math.Max(fixedLeftWidth - arrangePositionX, 0) : 0;
                        var clipX2 = fixedRightWidth > 0 ? Math.Max(arrangePositionX + itemWidth - DesiredSize.Width + fixedRightWidth, 0) : 0;

                        if(clipX1 > 0 || clipX2 > 0)
                            container.Clip = new RectangleGeometry(new Rect(clipX1, 0, itemWidth - clipX1 - clipX2, finalSize.Height));
                        else
                            container.Clip = null;
                    }
                    else
                        container.Clip = null;

                    container.Arrange(new Rect(arrangePositionX, 0, itemWidth, finalSize.Height));
                }

            }

            // Pooled containers keep their current width but are moved to the left of the panel,
            // by 100 plus the offset plus their own width, so they are out of view.
            freeContainers.ForEach(container => container.Arrange(new Rect(-100 - offset - container.Bounds.Width, 0, container.Bounds.Width, finalSize.Height)));
            reusableContainers.ForEach(x => x.Container.Arrange(new Rect(-100 - offset - x.Container.Bounds.Width, 0, x.Container.Bounds.Width, finalSize.Height)));
            return finalSize;
        }

        /// <summary>
        /// Pairs a reusable container with the key it last served, so GetCompatibleContainer can
        /// test that key.
        /// </summary>
        class LayoutItem
        {
            public LayoutItem(object key, ContainerType container)
            {
                Key = key;
                Container = container;
            }

            public object Key { get; private set; }
            public ContainerType Container { get; private set; }
        }

    }
}
