/*
 * Virtualizes rows for a vertically scrolling data view. Only rows that overlap the effective
 * viewport get containers. Containers that scroll out are deinitialized and pushed onto a free
 * stack for their type, to be reused later. Item count, container creation, initialization and
 * sizing come from delegates that must be set before the first measure. Each viewport change
 * triggers a measure that compares the new viewport with the previous one to find the direction,
 * drops containers that are no longer visible, and lays rows out from the remaining edge row. The
 * extent height is estimated from the average row height, and scroll corrections are pushed to the
 * parent IScrollable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Utilities;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class ScrollPanel : Panel, IScrollPanelInfo {
        /// <summary>
        /// Direction of the last layout pass; in both measure and arrange it decides whether rows
        /// stack downward from a top edge or upward from a bottom edge.
        /// </summary>
        private bool isScrollingDown = true;
        private Rect viewport;
        /// <summary>
        /// Recycled containers are split by type, so a group row is never reused as a data row or
        /// the reverse.
        /// </summary>
        private Stack<RowControlBase> freeDataRowContainers = new Stack<RowControlBase>();
        private Stack<RowControlBase> freeGroupRowContainers = new Stack<RowControlBase>();
        /// <summary>
        /// Realized containers, kept ordered by item index from first to last.
        /// </summary>
        private List<RowControlBase> containers = new List<RowControlBase>();
        private Rect oldViewPort;
        /// <summary>
        /// Layout position where stacking starts: the top of the first row when scrolling down, or
        /// the bottom of the last row when scrolling up.
        /// </summary>
        private double offset;

        /// <summary>
        /// Estimated height per row, taken from the realized rows or from the minimum row height;
        /// it drives extent and index estimates when no rows are realized.
        /// </summary>
        internal double cachedAverageContainerHeight;

        public Func<int> GetItemCount { get; set; }
        public Func<ContainerType, RowControlBase> CreateContainer { get; set; }
        public Action<RowControlBase, int> InitializeContainer { get; set; }
        public Action<RowControlBase> DeInitializeContainer { get; set; }
        public Func<double> GetContainerMinHeight { get; set; }
        public Func<double> GetCalculatedExtentWidth { get; set; }
        public Func<int, ContainerType> GetContainerType { get; set; }

        public int ContainerCount => containers.Count;
        internal int FreeContainerCount => freeDataRowContainers.Count + freeGroupRowContainers.Count;
        public int ItemCount => GetItemCount.Invoke();
        public ScrollPanel() {
            EffectiveViewportChanged += OnEffectiveViewportChanged;
        }
        /// <summary>
        /// Stores the visible region and requests a new measure, which is what realizes rows while
        /// scrolling.
        /// </summary>
        void OnEffectiveViewportChanged(object sender, EffectiveViewportChangedEventArgs e) {
            viewport = e.EffectiveViewport;
            InvalidateMeasure();
        }
        protected override Size MeasureOverride(Size availableSize) {
            var viewPortOffsetDelta = CalculateViewPortOffsetDelta();
            // A zero or negative delta (the viewport moved down or not at all) counts as scrolling
            // down.
            isScrollingDown = viewPortOffsetDelta <= 0;
            oldViewPort = viewport;

            // When both viewport edges moved by different non-zero amounts, every container is
            // recycled and layout restarts from an estimate.
            UpdateVisibleContainers(viewPortOffsetDelta == double.MinValue);
            var averageHeight = cachedAverageContainerHeight = CalculateAverageContainerHeight(isScrollingDown);
            var indexAndOffset = CalculateCurrentIndexAndOffset(averageHeight, isScrollingDown);
            return MeasureContainers(indexAndOffset, isScrollingDown, availableSize);
        }
        /// <summary>
        /// Returns old minus new position, so scrolling down yields a negative value. Equal edge
        /// moves mean a plain scroll. A move of only one edge is taken as that edge's move.
        /// Anything else returns double.MinValue to signal that the edges changed independently.
        /// </summary>
        private double CalculateViewPortOffsetDelta() {
            var topOffset = oldViewPort.Top - viewport.Top;
            var bottomOffset = oldViewPort.Bottom - viewport.Bottom;
            if (topOffset == bottomOffset)
                return topOffset;
            if (bottomOffset != 0 && topOffset == 0)
                return bottomOffset;
            if (topOffset != 0 && bottomOffset == 0)
                return topOffset;
            return double.MinValue;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            ArrangeContainers(finalSize);
            return finalSize;
        }
        /// <summary>
        /// Walks from the start index in the scroll direction, realizing and measuring rows until
        /// the running position passes the viewport edge (within LayoutEpsilon) or the item range
        /// ends. The returned width is the widest row or the calculated extent width, whichever is
        /// larger.
        /// </summary>
        Size MeasureContainers((int index, double offset) indexAndOffset, bool isScrollingDown, Size availableSize) {
            offset = indexAndOffset.offset;
            var y = offset;
            var maxWidth = 0.0;
            var index = indexAndOffset.index;

            while (index >= 0 && index < ItemCount) {
                if ((isScrollingDown && GreaterThanOrClose(y, viewport.Bottom)) || (!isScrollingDown && LessThanOrClose(y, viewport.Y)))
                    break;

                var container = InitContainer(index, isScrollingDown);
                // Measuring with infinite size makes each row report its natural height.
                container.Measure(Size.Infinity);
                maxWidth = Math.Max(maxWidth, container.DesiredSize.Width);
                var containerHeight = container.DesiredSize.Height;

                if (isScrollingDown) {
                    container.Top = y;
                    y += containerHeight;
                    index++;
                } else {
                    // When scrolling up, y tracks the bottom of the next row, so the row's top is
                    // set after its height is subtracted.
                    y -= containerHeight;
                    index--;
                    container.Top = y;
                }
            }
            // At this point index is the first item past the viewport, so containers from that
            // item onward are recycled.
            ClearInvisibleItems(index, isScrollingDown);
            offset = CorrectOffset(y, offset);
            // When scrolling down, y is the bottom of the last laid-out row; when scrolling up,
            // the corrected offset is used instead.
            return new Size(Math.Max(maxWidth, GetCalculatedExtentWidth.Invoke()), CalculateExtent(isScrollingDown ? y : offset));
        }
        /// <summary>
        /// After laying rows upward, the top row may not sit where its index predicts. If item 0 is
        /// realized, it is pinned to position 0. Otherwise, when index × average exceeds y,
        /// everything shifts down by the floored difference; for example, index 10, average 20 and
        /// y 150 give a delta of 50. The parent scroll offset moves by the same delta, and in that
        /// second case oldViewPort shifts too, so the next measure does not read the shift as a
        /// scroll.
        /// </summary>
        private double CorrectOffset(double y, double offset) {
            double delta = 0;
            if (!isScrollingDown && containers.Count > 0) {
                if (containers[0].Index == 0) {
                    if (y != 0)
                        delta = -y;
                } else if (containers[0].Index * cachedAverageContainerHeight > y) {
                    delta = Math.Floor(containers[0].Index * cachedAverageContainerHeight - y);
                    oldViewPort = oldViewPort.Translate(new Vector(0, delta));
                }
            }
            if (delta != 0) {
                ChangeVOffset(delta);
                offset += delta;
                foreach (var x in containers)
                    x.Top += delta;
            }
            return offset;
        }
        /// <summary>
        /// Recycles the container for index and every container after it in the list; if index has
        /// no container, nothing is removed. This runs only after downward layout.
        /// </summary>
        void ClearInvisibleItems(int index, bool isScrollingDown) {
            if (!isScrollingDown) return;
            var containerIndex = GetContainerIndex(index);
            while (containerIndex != -1 && containerIndex < containers.Count) {
                CacheAndRemoveContainer(containerIndex);
            }
        }
        /// <summary>
        /// Arranges rows in the same direction as measure, starting at offset. Going up, each row's
        /// rectangle ends at y. Every row gets the full panel width.
        /// </summary>
        void ArrangeContainers(Size size) {
            var y = offset;
            var containerIndex = isScrollingDown ? 0 : ContainerCount - 1;
            while (containerIndex < ContainerCount && containerIndex >= 0) {
                var container = containers[containerIndex];
                var containerHeight = container.DesiredSize.Height;
                container.Arrange(new Rect(new Point(0, isScrollingDown ? y : y - containerHeight), new Size(size.Width, containerHeight)));

                if (isScrollingDown) {
                    containerIndex++;
                    y += containerHeight;
                } else {
                    containerIndex--;
                    y -= containerHeight;
                }
                container.ZIndex = containerIndex;
            }
            cachedAverageContainerHeight = CalculateAverageContainerHeight(isScrollingDown);
        }
        /// <summary>
        /// With no realized rows, the extent is item count times the cached average, or times the
        /// minimum row height when there is no average. Otherwise, height covers items up to the
        /// last realized one, and the remaining items use the ceiling of the per-item average. For
        /// example, height 500, last index 24 and 100 items give an average of 20 and an extent of
        /// 500 + 20 × 75 = 2000.
        /// </summary>
        double CalculateExtent(double height) {
            if (ContainerCount == 0) {
                if (cachedAverageContainerHeight > 0)
                    return cachedAverageContainerHeight * ItemCount;
                return GetContainerMinHeight.Invoke() * ItemCount;
            }
            var last = containers.Last();
            var avg = Math.Ceiling(height / (last.Index + 1));
            var result = height + (avg) * (ItemCount - last.Index - 1);

            return result;
        }
        /// <summary>
        /// When scrolling down or when item 0 is realized, the average is the last row's bottom
        /// divided by its item count. Otherwise it is the first row's top divided by its index,
        /// which is nonzero on that path.
        /// </summary>
        double CalculateAverageContainerHeight(bool isScrollingDown) {
            if (ContainerCount == 0) {
                if (cachedAverageContainerHeight > 0)
                    return cachedAverageContainerHeight;
                else return GetContainerMinHeight.Invoke();

            }

            var first = containers.First();
            var last = containers.Last();
            if ((isScrollingDown || first.Index == 0))
                return last.Bottom / (last.Index + 1);

            return first.Top / first.Index;
        }
        (int index, double offset) CalculateCurrentIndexAndOffset(double averageHeight, bool isScrollingDown) {
            int index;
            double offset;
            if (ContainerCount > 0) {
                var container = isScrollingDown ? containers.First() : containers.Last();
                index = container.Index;
                offset = container.Top;
                if (!isScrollingDown)
                    offset = container.Bottom;
            } else {
                if (isScrollingDown)
                    index = (int)(viewport.Y / averageHeight);
                else {
                    index = (int)Math.Ceiling(viewport.Bottom / averageHeight);
                }
                index = Math.Max(0, Math.Min(ItemCount - 1, index));
                offset = averageHeight * index;
                if (!isScrollingDown)
                    index--;
            }
            return (index, offset);
        }
        /// <summary>
        /// Recycles containers that lie fully outside the viewport, or all of them when cachedAll
        /// is set. i is decremented after each removal so the next container is not skipped.
        /// </summary>
        void UpdateVisibleContainers(bool cachedAll = false) {
            for (int i = 0; i < ContainerCount; i++) {
                var container = containers[i];
                if (!cachedAll && IsInViewport(container))
                    continue;
                CacheAndRemoveContainer(i);
                i--;
            }
        }
        bool IsInViewport(RowControlBase container) {
            return container.Bottom > viewport.Top && container.Top < viewport.Bottom;
        }
        /// <summary>
        /// Checks against the realized range, which can include rows that are only partly visible;
        /// with nothing realized, only index 0 counts.
        /// </summary>
        public bool IsInViewport(int index) {
            return FirstIndexInViewport <= index && index <= LastIndexInViewport;
        }
        public int FirstIndexInViewport {
            get {
                if (ContainerCount > 0)
                    return containers.First().Index;
                return 0;
            }
        }
        public int LastIndexInViewport {
            get {
                if (ContainerCount > 0)
                    return containers.Last().Index;
                return 0;
            }
        }
        void CacheAndRemoveContainer(int index) {
            var container = containers[index];
            AddToFreeContainerQueue(container);
            containers.RemoveAt(index);
        }
        /// <summary>
        /// If the row is already realized, its existing container is returned. Otherwise a free
        /// container of the item's type is reused, or a new one is created, and then initialized.
        /// Only newly created containers are added to Children, because recycled ones stay there
        /// while hidden.
        /// </summary>
        protected RowControlBase InitContainer(int index, bool isScrollingDown) {
            int containerIndex = GetContainerIndex(index);
            if (containerIndex != -1) {
                return containers[containerIndex];
            }

            var containerType = GetContainerType.Invoke(index);
            var container = GetFreeContainerByType(containerType);
            bool isNew = false;
            if (container == null) {
                container = CreateContainer.Invoke(containerType);
                isNew = true;
            }
            container.IsVisible = true;
            container.Index = index;
            InitializeContainer(container, index);

            if (isNew)
                Children.Add(container);

            // When scrolling up the container goes to the front, keeping the list ordered; the
            // first container into an empty list is simply appended.
            if (ContainerCount > 0 && !isScrollingDown)
                containers.Insert(0, container);
            else
                containers.Add(container);

            return container;
        }

        int GetContainerIndex(int index) {
            for (int i = 0; i < containers.Count; i++) {
                if (containers[i].Index == index)
                    return i;
            }
            return -1;
        }
        RowControlBase GetFreeContainerByType(ContainerType containerType) {
            RowControlBase result = null;
            GetFreeContainerQueue(containerType).TryPop(out result);
            return result;
        }
        void AddToFreeContainerQueue(RowControlBase container) {
            ReleaseContainer(container);
            GetFreeContainerQueue(container.ContainerType).Push(container);
        }
        Stack<RowControlBase> GetFreeContainerQueue(ContainerType containerType) {
            return containerType == ContainerType.GroupRow ? freeGroupRowContainers : freeDataRowContainers;
        }
        /// <summary>
        /// The container is hidden and measured at zero size so it takes no layout space while it
        /// waits in a free stack; Index -1 marks it as unassigned.
        /// </summary>
        void ReleaseContainer(RowControlBase container) {
            DeInitializeContainer(container);
            container.IsVisible = false;
            container.Measure(default);
            container.Index = -1;
        }
        /// <summary>
        /// Recomputes the average, recycles every realized container, removes from Children any
        /// child that is not in a free stack, then requests a measure so rows are realized again
        /// using the downward path.
        /// </summary>
        public void Update() {
            isScrollingDown = true;
            cachedAverageContainerHeight = CalculateAverageContainerHeight(true);
            // Each pass removes the last element, so the loop ends once the list is empty.
            for (int i = ContainerCount - 1; ContainerCount > 0; i--) {
                var container = containers[i];
                AddToFreeContainerQueue(container);
                containers.RemoveAt(i);
            }
            UpdateChildren();
            InvalidateMeasure();
            void UpdateChildren() {
                var freeContainers = freeDataRowContainers.Concat(freeGroupRowContainers).ToList();
                if (Children.Count > freeContainers.Count) {
                    for (int i = Children.Count - 1; i >= 0; i--) {
                        if (!freeContainers.Contains(Children.ElementAt(i)))
                            Children.RemoveAt(i);
                    }
                }
            }
        }
        public void UpdateContainers(Action<RowControlBase> action) {
            containers.ForEach(x => { action(x); });
        }
        public void UpdateContainer(object key, Action<RowControlBase> action) {
            if (key == null) return;
            var container = GetContainer(key);
            if (container != null)
                action(container);
        }
        /// <summary>
        /// Linear search using Equals on each container's Key; returns null when the row for that
        /// key is not realized.
        /// </summary>
        public RowControlBase GetContainer(object key) {
            foreach (var container in containers)
                if (Equals(container.Key, key))
                    return container;
            return null;
        }
        /// <summary>
        /// For a realized row, scrolls just far enough to show its bottom, or its top if the row is
        /// above the viewport; a row taller than the viewport is aligned by its bottom. For an
        /// unrealized row, the distance is estimated from the nearest realized edge using the
        /// average height, and the next measure realizes rows at the new position.
        /// </summary>
        public void ScrollIntoView(int index) {
            if (index < 0 || index >= ItemCount)
                return;
            var container = containers.FirstOrDefault(x => x.Index == index);

            if (container != null) {
                if (container.Bottom > viewport.Bottom || container.DesiredSize.Height > viewport.Height)
                    ChangeVOffset(container.Bottom - viewport.Bottom);
                else if (container.Top < viewport.Y)
                    ChangeVOffset(container.Top - viewport.Y);
            } else {
                var scrollingDown = ContainerCount == 0 || containers.Last().Index < index;
                var averageHeight = CalculateAverageContainerHeight(scrollingDown);
                ChangeVOffset(CalculateScrollIntoViewDelta(index, scrollingDown, averageHeight));
            }
        }
        /// <summary>
        /// Takes effect only when the parent implements IScrollable; otherwise nothing changes.
        /// </summary>
        void ChangeVOffset(double delta) {
            if (Parent is IScrollable scrollPresenter) {
                scrollPresenter.Offset += new Vector(0, delta);
            }
        }
        /// <summary>
        /// Estimates the distance from the viewport top to the target row. Example: last realized
        /// index 30 at top 600 with height 20, target 40, average 20 and viewport top 100 give 20 +
        /// 20 × 9 + 500 = 700. A positive result is then adjusted so the row ends at the viewport
        /// bottom; with viewport height 400 this gives 700 + 20 − 400 = 320.
        /// </summary>
        double CalculateScrollIntoViewDelta(int index, bool isScrollingDown, double averageHeight) {
            double targetPosition = 0;
            if (ContainerCount == 0) {
                targetPosition = averageHeight * index - viewport.Y;
            }
            else {
                var container = isScrollingDown ? containers.Last() : containers.First();

                if (isScrollingDown)
                    targetPosition = container.DesiredSize.Height + averageHeight * (index - container.Index - 1);
                else targetPosition = averageHeight * (index - container.Index);

                targetPosition += container.Top - viewport.Y;
            }
            if(targetPosition > 0)
                targetPosition += averageHeight - viewport.Height;

            return targetPosition;
        }


        /// <summary>
        /// Comparisons treat values within LayoutEpsilon as equal, so rounding error does not
        /// realize an extra row at an edge.
        /// </summary>
        bool LessThanOrClose(double value1, double value2) {
            return value1 < value2 || MathUtilities.AreClose(value1, value2, LayoutHelper.LayoutEpsilon);
        }
        bool GreaterThanOrClose(double value1, double value2) {
            return value1 > value2 || MathUtilities.AreClose(value1, value2, LayoutHelper.LayoutEpsilon);
        }

        /// <summary>
        /// The explicit interface event forwards to the control's own EffectiveViewportChanged.
        /// </summary>
        event EventHandler<EffectiveViewportChangedEventArgs> IScrollPanelInfo.EffectiveViewportChanged {
            add { EffectiveViewportChanged += value; }
            remove { EffectiveViewportChanged -= value; }
        }
    }
}
