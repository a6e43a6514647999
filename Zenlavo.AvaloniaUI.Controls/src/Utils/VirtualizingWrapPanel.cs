/*
 * Virtualizes an item list into wrapped lines. Measure maps the viewport and item sizes into a U
 * (scroll axis) and V (across a line) frame, works out how many items fit on a line and which item
 * sits at the scroll offset, and then realizes only the items whose bounds reach into the
 * viewport. Containers that leave the viewport are set aside for reuse within the same pass; any
 * left over are cleared into a pool keyed by recycle key. For grouped data, a cache of group
 * header and content positions along U supports position-to-index lookups, item bounds and the
 * total extent. Keyboard navigation moves the focused index by rows and remembers an anchor
 * column.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Utilities;
using Avalonia.VisualTree;
using DynamicData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public partial class VirtualizingWrapPanel : VirtualizingPanel
    {
        /// <summary>
        /// False until UpdateVisibleItems has completed a pass; while false,
        /// ShouldUpdateVisibleItems always asks for a rebuild.
        /// </summary>
        bool visibleItemsReady;
        ScrollViewer? _scrollViewer;
        /// <summary>
        /// Whether cachedPosition matches the current items and AvailableVCount; CheckRebuildCache
        /// rebuilds it when false.
        /// </summary>
        bool cacheReady;
        /// <summary>
        /// Set by InvalidateLayout so that the next UpdateVisibleItems drops every container and
        /// the pool before laying out again.
        /// </summary>
        bool forceClear;
        /// <summary>
        /// Answers the group questions (is group, parent, children, expansion) and holds focus
        /// state; UpdateOwner replaces it when the ItemsControl provides its own implementation.
        /// </summary>
        protected IVirtualizingWrapPanelOwner Owner { get; set; } = new DefaultWrapPanelOwner();
        /// <summary>
        /// Realized items in ascending visible index order, and therefore in ascending U order, as
        /// returned by the last UpdateVisibleItems pass.
        /// </summary>
        List<WrapItemInfo> _visibleItems = new List<WrapItemInfo>();
        /// <summary>
        /// Infos trimmed off either end of the visible list during the current pass. GetFromPool
        /// reuses their still-attached containers first, and RemoveOldGenerationItems recycles
        /// whatever is left.
        /// </summary>
        List<WrapItemInfo> cachedItems = new List<WrapItemInfo>();
        List<WrapItemInfo> cachedGroups = new List<WrapItemInfo>();
        /// <summary>
        /// Containers waiting for reuse, with one stack per recycle key from the item container
        /// generator.
        /// </summary>
        Dictionary<object, Stack<Control>> visualPool = new Dictionary<object, Stack<Control>>();
        /// <summary>
        /// One entry per group, top-level and nested, holding header start, content start and total
        /// extent along U. Entries are appended as groups are walked, so U never decreases from one
        /// entry to the next.
        /// </summary>
        List<WrapGroupPositionInfo> cachedPosition = new List<WrapGroupPositionInfo>();
        /// <summary>
        /// Column to return to on vertical moves, so passing through a shorter row does not lose
        /// the original column; -1 means it has not been captured yet.
        /// </summary>
        protected int NavigateAnchorColumn { get; private set; } = -1;

        public VirtualizingWrapPanel()
        {
            EffectiveViewportChanged += OnEffectiveViewportChanged;
        }
        public string ItemClass
        {
            get { return GetValue(ItemClassProperty); }
            set { SetValue(ItemClassProperty, value); }
        }
        public string GroupClass
        {
            get { return GetValue(GroupClassProperty); }
            set { SetValue(GroupClassProperty, value); }
        }
        public ListViewItemLayoutMode ItemLayoutMode {
            get { return GetValue(ItemLayoutModeProperty); }
            set { SetValue(ItemLayoutModeProperty, value); }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if(change.Property == ItemClassProperty || change.Property == GroupClassProperty)
                OnItemClassPropertyChanged(change);
            // Each of these changes sizes, classes or arrangement, so InvalidateLayout forces a
            // full clear of containers and cached positions on the next measure.
            if (change.Property == ItemIndentProperty
                || change.Property == ItemLayoutModeProperty
                || change.Property == ItemWidthProperty
                || change.Property == ItemHeightProperty
                || change.Property == GroupWidthProperty
                || change.Property == GroupHeightProperty
                || change.Property == OrientationProperty
                || change.Property == ItemClassProperty
                || change.Property == GroupClassProperty) {
                InvalidateLayout(); 
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Moves the style class on all current children from the old value to the new one. Null or
        /// empty values are skipped on either side, so clearing the property only removes the old
        /// class.
        /// </summary>
        void OnItemClassPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            var oldClassName = e.OldValue as string;
            if(oldClassName != null && !string.IsNullOrEmpty(oldClassName)) {
                foreach(var child in Children) {
                    child.Classes.Remove(oldClassName);
                }
            }
            var newClassName = e.NewValue as string;
            if(newClassName != null && !string.IsNullOrEmpty(newClassName)) {
                foreach(var child in Children) {
                    child.Classes.Add(newClassName);
                }
            }
        }
        /// <summary>
        /// Sets the absolute scroll offset along U and leaves the V offset untouched; does nothing
        /// when no ancestor ScrollViewer was found.
        /// </summary>
        void SetScrollOffset(double u) {
            if(_scrollViewer is null)
                return;
            var offset = _scrollViewer.Offset;
            if(Orientation == Orientation.Vertical) {
                _scrollViewer.Offset = new Vector(offset.X, u);
            }
            else {
                _scrollViewer.Offset = new Vector(u, offset.Y);
            }
        }
        /// <summary>
        /// Shifts the scroll offset along U by deltaU; a positive delta moves toward later items.
        /// </summary>
        void SetScrollOffsetDelta(double deltaU) {
            if(_scrollViewer is null)
                return;
            var offset = _scrollViewer.Offset;
            if(Orientation == Orientation.Vertical) {
                _scrollViewer.Offset = new Vector(offset.X, offset.Y + deltaU);
            }
            else {
                _scrollViewer.Offset = new Vector(offset.X + deltaU, offset.Y);
            }
        }
        /// <summary>
        /// Scrolls the minimum distance along U to bring an item fully into view. Bounds come from
        /// the realized item when there is one, otherwise they are computed from the index.
        /// Example: with a viewport spanning U 0..500, an item at 480 with size 64 ends at 544, so
        /// the offset grows by 44. An item already inside the viewport leaves the offset unchanged.
        /// </summary>
        internal protected virtual void ScrollIntoViewCore(int visibleIndex) {
            var item = VisibleItems.FirstOrDefault(ii => ii.VisibleIndex == visibleIndex);
            RectUV itemBounds = item != null ? item.Bounds : GetItemBounds(Items, visibleIndex);
            if(itemBounds.EndU > ViewportUVBounds.EndU) {
                SetScrollOffsetDelta(itemBounds.EndU - ViewportUVBounds.EndU);
            }
            else if(itemBounds.U < ViewportUVBounds.U) {
                SetScrollOffsetDelta(itemBounds.U - ViewportUVBounds.U);
            }
        }
        /// <summary>
        /// Marks the visible items and the group position cache as stale and requests a full clear;
        /// the caller must still invalidate measure for anything to happen.
        /// </summary>
        internal protected void InvalidateLayout() {
            visibleItemsReady = false;
            cacheReady = false;
            forceClear = true;
        }

        /// <summary>
        /// Records the effective viewport in both XY and UV form. It re-measures only when one of
        /// the four UV edges moved beyond the AreClose tolerance, so repeated identical
        /// notifications cost nothing.
        /// </summary>
        void OnEffectiveViewportChanged(object sender, EffectiveViewportChangedEventArgs e)
        {
            var oldViewportBounds = ViewportUVBounds;
            ViewportBounds = e.EffectiveViewport;
            ViewportUVBounds = new RectUV(ViewportBounds, Orientation);
            if (MathUtilities.AreClose(oldViewportBounds.U, ViewportUVBounds.U) == false
                || MathUtilities.AreClose(oldViewportBounds.EndU, ViewportUVBounds.EndU) == false
                || MathUtilities.AreClose(oldViewportBounds.V, ViewportUVBounds.V) == false
                || (MathUtilities.AreClose(oldViewportBounds.EndV, ViewportUVBounds.EndV) == false) ) {
                InvalidateMeasure();
            }
        }
        public Orientation Orientation
        {
            get
            {
                return GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        public double ItemWidth
        {
            get { return GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }
        public double GroupWidth
        {
            get { return GetValue(GroupWidthProperty); }
            set { SetValue(GroupWidthProperty, value); }
        }

        public double GroupHeight
        {
            get { return GetValue(GroupHeightProperty); }
            set { SetValue(GroupHeightProperty, value); }
        }
        public double ItemIndent {
            get { return GetValue(ItemIndentProperty); }
            set { SetValue(ItemIndentProperty, value); }
        }

        protected internal Rect ViewportBounds { get; protected set; }
        protected internal RectUV ViewportUVBounds { get; protected set; }
        /// <summary>
        /// Number of items that fit across one line (V direction), never less than 1; recomputed on
        /// every measure.
        /// </summary>
        protected internal int AvailableVCount { get; protected set; }
        /// <summary>
        /// Visible index of the first item on the line at the current scroll offset.
        /// </summary>
        protected internal int TopVisibleIndex { get; protected set; }
        /// <summary>
        /// Measure size for group headers; on the cross axis it spans the full available extent.
        /// </summary>
        protected internal Size GroupSize { get; protected set; }
        protected internal Size ItemSize { get; protected set; }
        protected internal SizeUV ItemSizeUV { get; protected set; }
        protected internal SizeUV GroupSizeUV { get; protected set; }

        /// <summary>
        /// Falls back to walking visual parents for the viewport when no effective viewport has
        /// arrived yet, then refreshes UV sizes and the per-line count. Visible items are rebuilt
        /// only when the per-line count or the top index changed, or when the realized set no
        /// longer covers the viewport.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var items = Items;
            // With no items and nothing realized there is nothing to lay out; the second check
            // lets a pass still run while containers remain realized.
            if(items.Count == 0 && (_visibleItems == null || _visibleItems.Count == 0))
                return default(Size);
            try {
                if(ViewportBounds.IsEmpty())
                {
                    ViewportBounds = GetViewportBounds();
                    ViewportUVBounds = new RectUV(ViewportBounds, Orientation);
                }
                UpdateUVSize(availableSize);
                int av = AvailableVCount;
                int tv = TopVisibleIndex;
                AvailableVCount = CalcAvailableVCount(ViewportUVBounds);
                // Rows per group depend on the per-line count, so a change makes the cached group
                // positions stale.
                if(av != AvailableVCount) cacheReady = false;
                TopVisibleIndex = GetTopVisibleIndex(items, ScrollPosition);
                if(av != AvailableVCount || tv != TopVisibleIndex || ShouldUpdateVisibleItems(items, ViewportUVBounds)) {
                    _visibleItems = UpdateVisibleItems(items, TopVisibleIndex, availableSize, ViewportUVBounds);
                }
                return CalcItemsTotalSize(items, availableSize);
            } finally {
            }
        }
        internal int UpdateVisibleItemsCount { get; set; }
        /// <summary>
        /// Extent of the whole list. V is the per-line count times the item size plus gaps. U is
        /// the number of lines times the item size plus gaps, or the end of the last cached group
        /// entry when the list is grouped. Example, ungrouped: 10 items, 4 per line, 64 by 64 items
        /// and indent 8 give 3 lines, so U = 192 + 16 = 208 and V = 256 + 24 = 280. Both values are
        /// capped by the available size.
        /// </summary>
        Size CalcItemsTotalSize(IReadOnlyList<object?> items, Size availableSize) {
            if(items.Count == 0)
                return new Size(0, 0);
            double sizeV = AvailableVCount * ItemSizeUV.V + Math.Max(0, AvailableVCount - 1) * ItemIndent;
            double sizeU = 0;
            if(!Owner.GetHasGroups()) {
                int lineCount = CalcLineUCount(items);
                sizeU = ItemSizeUV.U * lineCount + Math.Max(0, lineCount - 1) * ItemIndent;
            }
            else {
                // empty list has already processed.
                Debug.Assert(cachedPosition.Count > 0);
                // The last entry appended during the walk ends furthest along U, so its EndU is
                // the end of all group content.
                var lastCachedGroup = cachedPosition;
                sizeU = lastCachedGroup[ lastCachedGroup.Count - 1].EndU;
            }
            
            if(Orientation == Orientation.Vertical) {
                return new Size(Math.Min(availableSize.Width, sizeV), Math.Min(availableSize.Height, sizeU));
            }
            return new Size(Math.Min(availableSize.Width, sizeU), Math.Min(availableSize.Height, sizeV));
        }
        /// <summary>
        /// Ceiling division giving the lines needed at AvailableVCount per line; for example, 10
        /// items at 4 per line is 2 + 1 = 3.
        /// </summary>
        int CalcLineUCount(IReadOnlyList<object?> items) {
            return items.Count / AvailableVCount + (items.Count % AvailableVCount > 0 ? 1 : 0);
        }
        /// <summary>
        /// Extent of the realized items only, from the first one's start to the last one's end
        /// along U, capped by the available size.
        /// </summary>
        Size CalcVisibleItemsTotalSize(Size availableSize) {
            if(_visibleItems.Count == 0)
                return new Size(0, 0);
            double sizeV = AvailableVCount * ItemSizeUV.V;
            double sizeU = _visibleItems[_visibleItems.Count - 1].Bounds.EndU - _visibleItems[0].Bounds.U;
            if(Orientation == Orientation.Vertical) {
                return new Size(Math.Min(availableSize.Width, sizeV), Math.Min(availableSize.Height, sizeU));
            }
            return new Size(Math.Min(availableSize.Width, sizeU), Math.Min(availableSize.Height, sizeV));
        }
        /// <summary>
        /// Places each realized container at its stored UV bounds, converted back to XY.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if(_visibleItems.Count == 0)
                return default(Size);
            try {
                var orientation = Orientation;
                double beginU = _visibleItems[0].Bounds.U;
                for(int i = 0; i < _visibleItems.Count; i++) {
                    ArrangeItem(_visibleItems[i], finalSize);
                }
                return finalSize;
            } finally {
            }
        }
        /// <summary>
        /// Stretched entries (group headers and Stack mode items) have their cross size replaced by
        /// the final cross-axis extent, and the widened bounds are stored back on the info. Each
        /// arranged container is offered to the ScrollViewer as a scroll anchor candidate;
        /// RemoveItem withdraws it again.
        /// </summary>
        void ArrangeItem(WrapItemInfo itemInfo, Size finalSize) {
            var container = itemInfo.Container;
            if(container != null) {
                if(itemInfo.StretchInVDirection) {
                    var newBounds = itemInfo.Bounds;
                    newBounds.SizeV = Orientation == Orientation.Vertical ? finalSize.Width : finalSize.Height;
                    itemInfo.Bounds = newBounds;
                }
                Rect rect = itemInfo.Bounds.ToRect(Orientation);
                container.Arrange(rect);
                _scrollViewer?.RegisterAnchorCandidate(container);
            }
        }
        /// <summary>
        /// Rebuild is needed when nothing is realized or the set is marked stale, when the first
        /// item ends at or before the viewport start, or when the item just before it would now
        /// reach into the viewport. It is also needed when the last item starts at or past the
        /// viewport end, or when the item just after it would now start inside the viewport.
        /// Example: scrolling back so the viewport starts at 100, while the previous item ends at
        /// 136, triggers a rebuild.
        /// </summary>
        bool ShouldUpdateVisibleItems(IReadOnlyList<object?> items, RectUV viewportBounds) {
            if(_visibleItems == null || _visibleItems.Count == 0 || visibleItemsReady == false) return true;
            if(_visibleItems[0].Bounds.EndU <= viewportBounds.U)
                return true;
            if(_visibleItems[0].VisibleIndex > 0) {
                int prevVisibleIndex = _visibleItems[0].VisibleIndex - 1;
                RectUV prevBounds = GetItemBounds(items, prevVisibleIndex);
                if(prevBounds.EndU > viewportBounds.U)
                    return true;
            }
            WrapItemInfo lastItem = _visibleItems[_visibleItems.Count - 1];
            if(lastItem.Bounds.U >= ViewportUVBounds.EndU)
                return true;
            if(lastItem.VisibleIndex < Items.Count - 1) {
                int nextVisibleIndex = lastItem.VisibleIndex + 1;
                RectUV nextBounds = GetItemBounds(items, nextVisibleIndex);
                if(nextBounds.U < viewportBounds.EndU)
                    return true;
            }
            return false;
        }

        int GenerationIndex { get; set; }
        /// <summary>
        /// Lays out items from the top visible index onward until the line cursor passes the
        /// viewport end. Realized infos that scrolled out are first moved to the cached lists. The
        /// remaining run is reused in place with its containers, while items before and after it
        /// get new infos. Every info touched in this pass is stamped with the new GenerationIndex,
        /// so RemoveOldGenerationItems can recycle everything that was not.
        /// </summary>
        List<WrapItemInfo> UpdateVisibleItems(IReadOnlyList<object?> items, int topVisibleIndex, Size availableSize, RectUV viewportBounds) {
            if(forceClear) {
                Clear();
            }
            CheckRebuildCache(items);
            RemoveItemsBeforeViewport(viewportBounds);
            RemoveItemsAfterViewport(viewportBounds);
            int count = items.Count;
            GenerationIndex++;
            if(count == 0) {
                RemoveOldGenerationItems();
                UpdateVisibleItemsCount++;
                visibleItemsReady = true;
                return new List<WrapItemInfo>();
            }
            // Clamps a top index beyond the end, such as after items were removed, to the last
            // item.
            if(topVisibleIndex >= count) topVisibleIndex = count - 1;
            // The cursor starts at the computed position of the top item, so lines line up with
            // the extent reported by measure.
            RectUV topVisibleBounds = GetItemBounds(items, topVisibleIndex);

            WrapLayoutInfo layoutInfo = new WrapLayoutInfo {
                AvailableSize = availableSize,
                ViewportBounds = viewportBounds,
                TopLeft = new SizeUV(topVisibleBounds.U, topVisibleBounds.V),
                Current = new SizeUV(topVisibleBounds.U, topVisibleBounds.V),
                Items = new List<WrapItemInfo>(60),
                ItemIndent = ItemIndent
            };
            int visibleIndex = topVisibleIndex;
            // Visible index where the surviving realized run begins; with nothing realized it is
            // count, so the first loop may cover everything.
            int firstVisibleInViewportIndex = _visibleItems.Count > 0 ? _visibleItems[0].VisibleIndex : count;
            // Places new items ahead of the surviving run. The Items.Count check lets at least one
            // item be placed even when the cursor already lies past the viewport.
            for(visibleIndex = topVisibleIndex; visibleIndex < firstVisibleInViewportIndex && visibleIndex < count; visibleIndex++) {
                if(layoutInfo.StopGeneration && layoutInfo.Items.Count > 0) {
                    break;
                }
                InsertItem(items[visibleIndex], visibleIndex, layoutInfo);
            }
            // Walks the surviving run in step with visibleIndex, reusing each existing info and
            // its container; a failed insert means the line cursor left the viewport.
            for(int curInViewportIndex = 0; curInViewportIndex < _visibleItems.Count && visibleIndex < count; curInViewportIndex++, visibleIndex++) {
                if(layoutInfo.StopGeneration || !InsertItem(items[visibleIndex], visibleIndex, layoutInfo, _visibleItems[curInViewportIndex])) {
                    break;
                }
            }
            // Fills the rest after the surviving run until the viewport is covered.
            for(; visibleIndex < count; visibleIndex++) {
                if(layoutInfo.StopGeneration) {
                    break;
                }
                InsertItem(items[visibleIndex], visibleIndex, layoutInfo);
            }
            // Infos not stamped in this pass, plus any unused cached infos, give up their
            // containers.
            RemoveOldGenerationItems();
            UpdateVisibleItemsCount++;
            visibleItemsReady = true;
            return layoutInfo.Items;
        }
        /// <summary>
        /// Full reset. Bumping the generation makes every realized info stale, so
        /// RemoveOldGenerationItems releases them all; then all children and the pool are dropped.
        /// Items that are their own container lose the recycle-key marker, so GetItemAsOwnContainer
        /// prepares and adds them again after Children.Clear. The finally block resets both flags
        /// even if a step throws, leaving the position cache to be rebuilt.
        /// </summary>
        void Clear() {
            if(!forceClear) return;
            try {
                GenerationIndex++;
                RemoveOldGenerationItems();
                foreach(var child in Children) {
                    if(child.GetValue(RecycleKeyProperty) == ItemIsItsOwnContainerKey)
                        child.ClearValue(RecycleKeyProperty);
                }
                Children.Clear();
                visualPool.Clear();
            } finally {
                forceClear = false;
                cacheReady = false;
            }
        }
        // recycling
        void RemoveOldGenerationItems() {
            // The visible list is copied because RemoveItem removes entries from _visibleItems
            // inside the loop. Cached infos are already out of the visible list, so for them
            // RemoveItem only releases the container.
            var visibleItems = new WrapItemInfo[_visibleItems.Count];
            _visibleItems.CopyTo(visibleItems);
            for(int i = 0; i < visibleItems.Length; i++) {
                if(visibleItems[i].Generation != GenerationIndex) {
                    RemoveItem(visibleItems[i]);
                }
            }
            for(int i = 0; i < cachedGroups.Count; i++) {
                RemoveItem(cachedGroups[i]);
            }
            for(int i = 0; i < cachedItems.Count; i++) {
                RemoveItem(cachedItems[i]);
            }
            cachedItems.Clear();
            cachedGroups.Clear();
        }

        /// <summary>
        /// Places one item at the layout cursor and realizes its container. When a passed info
        /// holds a different item or index, its group flags are recomputed; otherwise they are
        /// kept. Stretched entries (group headers, or every item in Stack mode) always get their
        /// own line, and a plain item that no longer fits across the line wraps. Returns false
        /// without placing anything when a new line would begin at or past the viewport end.
        /// </summary>
        bool InsertItem(object? item, int visibleIndex, WrapLayoutInfo layoutInfo, WrapItemInfo info = null) {
            if(info == null)
                info = new WrapItemInfo();
            if(info.DataItem != item || info.VisibleIndex != visibleIndex) {
                var isGroup = Owner.GetIsGroupItem(visibleIndex);
                info.StretchInVDirection = ItemLayoutMode == ListViewItemLayoutMode.Stack || isGroup;
                info.DataItem = item;
                info.VisibleIndex = visibleIndex;
                info.IsGroupItem = isGroup;
            }
            if(layoutInfo.ShouldStartNewLine(info)) {
                layoutInfo.StartNewLine(info);
                if(layoutInfo.StopGeneration) return false;
            }
            // Group headers are measured at GroupSize and take the whole line along U.
            if(info.IsGroupItem) {
                info.Container = GetOrCreateElement(info);
                CheckUpdateContainerClasses(info.Container, GroupClass);
                info.Container.Measure(GroupSize);
                info.Generation = GenerationIndex;
                layoutInfo.AddItemInDirectionU(info, GroupSizeUV);
            }
            else {
                if(layoutInfo.CanAddItemInVDirection(ItemSizeUV) == false) {
                    layoutInfo.StartNewLine(info);
                    if(layoutInfo.StopGeneration) return false;
                }
                info.Container = GetOrCreateElement(info);
                CheckUpdateContainerClasses(info.Container, ItemClass);
                info.Container.Measure(ItemSize);
                info.Generation = GenerationIndex;
                // A stretched item occupies the line alone along U; a wrapping item moves the
                // cursor across V within the current line.
                if(info.StretchInVDirection) {
                    layoutInfo.AddItemInDirectionU(info, ItemSizeUV);
                }
                else {
                    layoutInfo.AddItemInDirectionV(info, ItemSizeUV);
                }
            }
            return true;
        }

        /// <summary>
        /// Only adds the class; removing the class of the other kind happens in GetFromPool for
        /// pooled containers.
        /// </summary>
        private void CheckUpdateContainerClasses(Control container, string className) {
            if(!string.IsNullOrEmpty(className))
                container.Classes.Add(className);
        }
        /// <summary>
        /// Focus state lives on Owner, so the ItemsControl and the panel read and write the same
        /// values.
        /// </summary>
        public int FocusedItemIndex {
            get => Owner.FocusedItemIndex;
            set => Owner.FocusedItemIndex = value;
        }
        public object FocusedItem {
            get => Owner.FocusedItem;
            set => Owner.FocusedItem = value;
        }

        /// <summary>
        /// A container comes from one of three sources. The first is the info's existing container,
        /// re-prepared only when its DataContext no longer matches the data item. The second is a
        /// pooled or new container, when the generator says the item needs one. The third is the
        /// item itself, cast to Control.
        /// </summary>
        Control GetOrCreateElement(WrapItemInfo info) {
            var ig = ItemContainerGenerator;
            var item = info.DataItem;
            var visibleIndex = info.VisibleIndex;
            if(info.Container != null) {
                if(info.Container.DataContext != info.DataItem) {
                    ig.PrepareItemContainer(info.Container, item, visibleIndex);
                    ig.ItemContainerPrepared(info.Container, item, visibleIndex);
                }
                return info.Container;
            }
            else if(ig.NeedsContainer(item, visibleIndex, out var recycleKey)) {
                return GetFromPool(info, recycleKey) ?? CreateElement(item, visibleIndex, recycleKey);
            }
            else {
                return GetItemAsOwnContainer(item, visibleIndex);
            }
        }
        /// <summary>
        /// Prepares and adds an item that is its own container only the first time, marking it with
        /// ItemIsItsOwnContainerKey. Later calls only make it visible again, because RemoveItem
        /// hides such items instead of detaching them.
        /// </summary>
        Control GetItemAsOwnContainer(object item, int index) {
            var c = (Control)item;
            var generator = ItemContainerGenerator;

            if(c.IsSet(RecycleKeyProperty) == false) {
                generator.PrepareItemContainer(c, c, index);
                AddInternalChild(c);
                c.SetValue(RecycleKeyProperty, ItemIsItsOwnContainerKey);
                generator.ItemContainerPrepared(c, item, index);
            }

            c.IsVisible = true;
            return c;
        }
        /// <summary>
        /// Creates a container and tags it with the recycle key so RemoveItem can pool it later; it
        /// is added as a child between the prepare and prepared calls.
        /// </summary>
        Control CreateElement(object item, int index, object recycleKey) {
            var generator = ItemContainerGenerator;
            var container = generator.CreateContainer(item, index, recycleKey);
            container.SetValue(RecycleKeyProperty, recycleKey);
            generator.PrepareItemContainer(container, item, index);
            AddInternalChild(container);
            generator.ItemContainerPrepared(container, item, index);
            return container;
        }
        /// <summary>
        /// First reuses a container from infos trimmed in this pass, groups only from groups and
        /// items only from items; these are still children and need only re-preparing. Otherwise it
        /// pops a container from the stack for this recycle key. Returns null when neither source
        /// has one, so the caller creates a new container.
        /// </summary>
        Control GetFromPool(WrapItemInfo info, object recycleKey) {
            if(recycleKey == null)
                return null;
            var generator = ItemContainerGenerator;
            var item = info.DataItem;
            var visibleIndex = info.VisibleIndex;
            List<WrapItemInfo> cachedItemsRage = info.IsGroupItem ? cachedGroups : cachedItems;

            if(cachedItemsRage.Count > 0) {
                var finfo = cachedItemsRage[cachedItemsRage.Count - 1];
                cachedItemsRage.RemoveAt(cachedItemsRage.Count - 1);

                if(finfo.Container != null) {
                    if(finfo.Container.IsVisible == false) {
                        finfo.Container.IsVisible = true;
                    }
                    
                    generator.PrepareItemContainer(finfo.Container, item, visibleIndex);
                    generator.ItemContainerPrepared(finfo.Container, item, visibleIndex);
                    return finfo.Container;
                }
                
            }
            if(visualPool.TryGetValue(recycleKey, out var st) && st.Count > 0) {
                var container = st.Pop();
                container.IsVisible = true;
                // A pooled container may last have served as the other kind (header versus item),
                // so that kind's class is removed before the caller adds the right one.
                string otherClass = info.IsGroupItem ? ItemClass : GroupClass;
                if(!string.IsNullOrEmpty(otherClass))
                    container.Classes.Remove(otherClass);
                generator.PrepareItemContainer(container, item, visibleIndex);
                generator.ItemContainerPrepared(container, item, visibleIndex);
                return container;
            }
            return null;
        }
        /// <summary>
        /// Creates the stack for a recycle key on first use.
        /// </summary>
        void ReturnToPool(object recycleKey, Control element) {
            if(!visualPool.TryGetValue(recycleKey, out var st)) {
                st = new Stack<Control>();
                visualPool.Add(recycleKey, st);
            }
            st.Push(element);
        }

        /// <summary>
        /// Trims from the end every realized info that starts at or after the viewport end, moving
        /// each to the cache list for its kind. Because the list is in U order, trimming stops at
        /// the first item still starting inside the viewport.
        /// </summary>
        void RemoveItemsAfterViewport(RectUV viewportBounds) {
            while(_visibleItems.Count > 0 && _visibleItems[_visibleItems.Count - 1].Bounds.U >= viewportBounds.EndU) {
                if(_visibleItems[_visibleItems.Count - 1].IsGroupItem)
                    cachedGroups.Add(_visibleItems[_visibleItems.Count - 1]);
                else
                    cachedItems.Add(_visibleItems[_visibleItems.Count - 1]);
                _visibleItems.RemoveAt(_visibleItems.Count - 1);
            }
        }


        /// <summary>
        /// Trims from the front every realized info that ends at or before the viewport start,
        /// moving each to the cache list for its kind.
        /// </summary>
        void RemoveItemsBeforeViewport(RectUV viewportBounds) {
            while(_visibleItems.Count > 0 && _visibleItems[0].Bounds.EndU <= viewportBounds.U) {
                if(_visibleItems[0].IsGroupItem)
                    cachedGroups.Add(_visibleItems[0]);
                else
                    cachedItems.Add(_visibleItems[0]);
                _visibleItems.RemoveAt(0);
            }
        }


        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // The ScrollViewer is looked up once on attach and dropped on detach. Without it,
            // offset changes do nothing, ScrollPosition is 0 and anchor calls are skipped.
            _scrollViewer = this.FindAncestorOfType<ScrollViewer>();
        }

        protected override void OnItemsControlChanged(ItemsControl oldValue) {
            base.OnItemsControlChanged(oldValue);
            UpdateOwner();
        }
        /// <summary>
        /// Uses the ItemsControl as owner when it implements IVirtualizingWrapPanelOwner, otherwise
        /// a DefaultWrapPanelOwner, and passes this panel to it through UpdateParameters.
        /// </summary>
        void UpdateOwner() {
            var ownerProvider = ItemsControl as IVirtualizingWrapPanelOwner;
            if(ownerProvider != null) Owner = ownerProvider;
            else Owner = new DefaultWrapPanelOwner();
            Owner.UpdateParameters(this);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            _scrollViewer = null;
        }
        /// <summary>
        /// Releases an info's container according to its recycle key. With no key the container is
        /// removed from the children, and with the own-container marker it is only hidden. With any
        /// other key it is cleared, pushed to the pool and hidden, unless keyboard focus is inside
        /// it, in which case it is left untouched. In every case the info leaves the visible list.
        /// </summary>
        void RemoveItem(WrapItemInfo item) {
            if(item.Container == null) {
                _visibleItems.Remove(item);
                return;
            }
            _scrollViewer?.UnregisterAnchorCandidate(item.Container);
            object? recycleKey = item.Container.GetValue(RecycleKeyProperty);
            if(recycleKey is null) {
                RemoveInternalChild(item.Container);
            }
            else if(recycleKey == ItemIsItsOwnContainerKey) {
                item.Container.IsVisible = false;
            }
            else if(!item.Container.IsKeyboardFocusWithin) {
                ItemContainerGenerator.ClearItemContainer(item.Container);
                ReturnToPool(recycleKey, item.Container);
                item.Container.IsVisible = false;
            }
            _visibleItems.Remove(item);
        }

        /// <summary>
        /// Item sizes that are unset (NaN) or zero fall back to 64 by 64, and group depth falls
        /// back to 22. A group's cross-axis size is always the full available extent, so headers
        /// span the line. Example: Vertical with ItemWidth 100 and ItemHeight unset gives
        /// ItemSizeUV U 64, V 100.
        /// </summary>
        void UpdateUVSize(Size availableSize) {
            double itemWidth = GetItemSize(ItemWidth, 64);
            double itemHeight = GetItemSize(ItemHeight, 64);
            double groupHeight = Orientation == Orientation.Horizontal ? availableSize.Height : GetItemSize(GroupHeight, 22);
            double groupWidth = Orientation == Orientation.Vertical ? availableSize.Width : GetItemSize(GroupWidth, 22);
            ItemSize = new Size(itemWidth, itemHeight);
            GroupSize = new Size(groupWidth, groupHeight);
            ItemSizeUV = new SizeUV(itemWidth, itemHeight, Orientation);
            GroupSizeUV = new SizeUV(groupWidth, groupHeight, Orientation);
        }

        private double GetItemSize(double size, double defaultSize) {
            if(double.IsNaN(size) || size == 0)
                return defaultSize;
            return size;
        }

        /// <summary>
        /// Items per line from the cross-axis viewport size, counting a gap after every item except
        /// the last. For example, viewport 300, item 64 and indent 8 give (300 + 8) / 72 = 4.27, so
        /// 4. The result is never less than 1, and it is always 1 in Stack mode.
        /// </summary>
        protected virtual int CalcAvailableVCount(RectUV viewportBounds) {
            if (ItemLayoutMode == ListViewItemLayoutMode.Stack)
                return 1;
            return Math.Max(1, (int)((viewportBounds.SizeV + ItemIndent) / (ItemSizeUV.V + ItemIndent)));
        }
        Rect GetViewportBounds() {
            Visual? parent = this.GetVisualParent();
            // Visual have a two base types (like Real detached and DetachedContainer).
            //   Real detached have a null visual parent.
            //   DetachedContainer have a null visual parent.
            //   Current algorithm like:
            //     wrappanel => scrollviewer => ... => visual parent is Detached container and bounds is zero =>
            //       then we target is not visual tree => than we just return empty bounds
            if(parent == null) {
                return new Rect();
            }
            // Skips ancestors that have no size or cannot be transformed to this panel and takes
            // the first one left. Its rectangle is mapped into panel coordinates, and the part
            // with negative coordinates is clipped away. Example: an ancestor mapped to (0, -200,
            // 300, 400) yields (0, 0, 300, 200).
            while(parent is not null) {

                if(parent.Bounds.Width == 0 && parent.Bounds.Height == 0) {
                    parent = parent != null ? parent.GetVisualParent() : null;
                    continue;
                }

                Matrix transform;
                if(parent.TransformToVisual(this) is { } transform_ok) {
                    transform = transform_ok;
                }
                else {
                    parent = parent != null ? parent.GetVisualParent() : null;
                    continue;
                }
                var bounds = new Rect(0, 0, parent.Bounds.Width, parent.Bounds.Height);

                var t = bounds.TransformToAABB(transform);
                return t.Intersect(new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Rect();
        }
        /// <summary>
        /// Simple lists get the index by arithmetic; grouped lists need the position cache.
        /// </summary>
        internal protected int GetTopVisibleIndex(IReadOnlyList<object?> items, double pos) {
            if(!Owner.GetHasGroups()) {
                return CalcSimpleItemIndexByPosition(items, pos);
            }
            else return CalcGroupedItemIndexByPosition(items, pos);
        }

        /// <summary>
        /// Finds the group whose extent holds pos. A position inside the header maps to the header
        /// itself. Otherwise the row offset past ContentU selects the first item of that row,
        /// clamped to the group's last row. Example: ContentU 100, pos 250, item U 64 and indent 8
        /// give (150 + 8) / 72 = 2, so the first child plus 2 times AvailableVCount.
        /// </summary>
        private int CalcGroupedItemIndexByPosition(IReadOnlyList<object?> items, double pos) {
            CheckRebuildCache(items);
            var group = GetCachedGroupInfo(pos);
            if(group.ContentU > pos) return group.VisibleIndex;

            double delta = pos - group.ContentU;
            int rowIndex = (int)((delta + ItemIndent) / (ItemSizeUV.U + ItemIndent));
            {
                int maxItemRowCount = CalcItemRowCount(Owner.GetGroupChildrenCount(group.VisibleIndex)) - 1;
                rowIndex = Math.Min(maxItemRowCount, rowIndex);
            }
            int firstItemOffset = Owner.GetFirstChildIndex(group.VisibleIndex);
            int itemIndex = firstItemOffset + rowIndex * AvailableVCount;
            return itemIndex;
        }
        /// <summary>
        /// Walks all items once and caches the top-level groups in order; each call to CacheGroup
        /// returns where the next group starts along U.
        /// </summary>
        private void CheckRebuildCache(IReadOnlyList<object?> items) {
            if(cacheReady) return;
            cachedPosition.Clear();
            double current = 0;
            int count = items.Count;
            for(int i = 0; i < count; i++) {
                if(Owner.GetIsGroupItem(i) && Owner.GetParentIndex(i) == -1) {
                    // CacheGroup also caches the nested child groups, so only top-level groups
                    // are passed to it here.
                    current = CacheGroup(current, items, i);
                }
            }
            cacheReady = true;
        }
        /// <summary>
        /// Records a group's header start, content start and extent, then returns the U position
        /// after the group. Expanded groups of items add their rows plus an indent before, between
        /// and after them. Expanded groups of groups recurse and add the children's extents.
        /// Collapsed or empty groups are header only. Example: header 22, 10 items at 4 per line,
        /// item 64 and indent 8 give 3 rows, so content is 192 + 32 = 224 and SizeU is 246.
        /// </summary>
        double CacheGroup(double current, IReadOnlyList<object?> items, int itemIndex) {
            var expanded = Owner.GetIsGroupExpanded(itemIndex);
            var childCount = Owner.GetGroupChildrenCount(itemIndex);
            WrapGroupPositionInfo pm = new WrapGroupPositionInfo {
                U = current, VisibleIndex = itemIndex, SizeU = 0
            };
            // The entry is stored before its size is final; it is a class instance, so the later
            // SizeU updates show in the cached list.
            cachedPosition.Add(pm);
            current += GroupSizeUV.U;
            pm.SizeU += GroupSizeUV.U;
            pm.ContentU = current;
            if(expanded && childCount > 0) {
                int firstChildIndex = Owner.GetFirstChildIndex(itemIndex);
                if(!Owner.GetIsGroupItem(firstChildIndex)) {
                    int itemRowsCount = CalcItemRowCount(childCount);
                    double sizeU = (ItemSizeUV.U * itemRowsCount) + (itemRowsCount + 1) * ItemIndent;
                    pm.SizeU += sizeU;
                    current += sizeU;
                }
                else {
                    double beforeCurrent = current;
                    for(int i = 0; i < childCount; i++) {
                        current = CacheGroup(current, items, firstChildIndex + i);
                    }
                    pm.SizeU += current - beforeCurrent;
                }
            }
            return current;
        }
        /// <summary>
        /// Same ceiling division as CalcLineUCount, applied to one group's children.
        /// </summary>
        int CalcItemRowCount(int itemsCount) {
            return itemsCount / AvailableVCount + (itemsCount % AvailableVCount > 0 ? 1 : 0);
        }
        /// <summary>
        /// Row of a child within its group; for example, child 6 at 4 per line is in row 1.
        /// </summary>
        int CalcItemRowIndex(int childIndex) {
            return childIndex / AvailableVCount;
        }
        /// <summary>
        /// Returns the line under pos times the items per line. For example, pos 150, item U 64 and
        /// indent 8 give (150 + 8) / 72 = 2, so index 8 at 4 per line. Adding the indent makes a
        /// position in the gap before a line count as that line.
        /// </summary>
        int CalcSimpleItemIndexByPosition(IReadOnlyList<object?> items, double pos) {
            int offset = (int)((pos + ItemIndent) / (ItemSizeUV.U + ItemIndent));
            return offset * AvailableVCount;
        }
        /// <summary>
        /// Computes bounds without realizing anything. Headers come from the position cache at V 0.
        /// An item is placed by its index in its parent, starting right after the parent header's
        /// end, or from 0 when it has no parent. Example: index in parent 6 at 4 per line is row 1,
        /// column 2, so U = parent end + 72 and V = parent V + 144, with 64-sized items and indent
        /// 8.
        /// </summary>
        internal protected virtual RectUV GetItemBounds(IReadOnlyList<object?> items, int visibleIndex) {
            var item = items[visibleIndex];
            bool isGroupItem = Owner.GetIsGroupItem(visibleIndex);
            if(isGroupItem) {
                return new RectUV(GetCachedGroupPosition(visibleIndex), 0, GroupSizeUV);
            }
            else {
                RectUV startPos = new RectUV();
                int parentIndex = Owner.GetParentIndex(visibleIndex);
                if(parentIndex != -1) {
                    startPos = GetItemBounds(items, parentIndex);
                }
                int indexInParent = Owner.GetIndexInParent(visibleIndex);
                int rowIndex = AvailableVCount == 0 ? 0 : indexInParent / AvailableVCount;
                int colIndex = indexInParent - rowIndex * AvailableVCount;
                return new RectUV(
                    startPos.EndU + rowIndex * (ItemSizeUV.U + ItemIndent),
                    startPos.V + colIndex * (ItemSizeUV.V + ItemIndent),
                    ItemSizeUV);
            }
        }
        /// <summary>
        /// Binary search of cachedPosition by VisibleIndex; it expects a non-empty list in
        /// ascending VisibleIndex order. Once two candidates remain, the right one is returned
        /// unless the left one matches.
        /// </summary>
        int GetCachedGroupPositionIndex(int visibleIndex) {
            int leftIndex = 0;
            int rightIndex = cachedPosition.Count - 1;
            while(leftIndex != rightIndex) {
                int midIndex = (leftIndex + rightIndex) / 2;
                if(rightIndex - leftIndex == 1) {
                    return cachedPosition[leftIndex].VisibleIndex == visibleIndex ? leftIndex : rightIndex;
                }
                var midPos = cachedPosition[midIndex];
                if(midPos.VisibleIndex == visibleIndex) return midIndex;
                if(midPos.VisibleIndex > visibleIndex) rightIndex = midIndex;
                else leftIndex = midIndex;
            }
            return leftIndex;
        }
        double GetCachedGroupPosition(int visibleIndex) {
            return cachedPosition[GetCachedGroupPositionIndex(visibleIndex)].U;
        }
        /// <summary>
        /// Binary search of cachedPosition by U. It returns an entry whose [U, EndU) contains pos.
        /// Once two candidates remain, it returns the right one if it starts at or before pos,
        /// otherwise the left one.
        /// </summary>
        WrapGroupPositionInfo GetCachedGroupInfo(double pos) {
            int leftIndex = 0;
            int rightIndex = cachedPosition.Count - 1;
            while(leftIndex != rightIndex) {
                int midIndex = (leftIndex + rightIndex) / 2;
                if(rightIndex - leftIndex == 1) {
                    return cachedPosition[rightIndex].U > pos ? cachedPosition[leftIndex] : cachedPosition[rightIndex];
                }
                var midPos = cachedPosition[midIndex];
                if(midPos.U <= pos && midPos.EndU > pos) return cachedPosition[midIndex];
                if(midPos.U > pos) rightIndex = midIndex;
                else leftIndex = midIndex;
            }
            return cachedPosition[leftIndex];
        }
        int GetVisibleIndexInParent(object item) {
            // Linear search through Items; returns -1 for null.
            if(item == null) return -1;
            return ((IReadOnlyList<object>)Items).IndexOf(item);
        }
        internal Dictionary<object, Stack<Control>> VisualPool { get => visualPool; }
        /// <summary>
        /// Scroll offset along U, or 0 when there is no ScrollViewer.
        /// </summary>
        public double ScrollPosition {
            get {
                if(_scrollViewer is null) return 0;
                return Orientation == Orientation.Horizontal ?
                    _scrollViewer.Offset.X :
                    _scrollViewer.Offset.Y;
            }
        }
        internal protected List<WrapItemInfo> VisibleItems { get => _visibleItems; }
        /// <summary>
        /// Total number of containers waiting in the pool across all recycle keys.
        /// </summary>
        public int GetItemsInPoolCount() {
            int result = 0;
            foreach(var stack in VisualPool.Values) {
                result += stack.Count;
            }
            return result;
        }

        /// <summary>
        /// Horizontal moves step the index by one and reset the anchor column to the new item's
        /// column.
        /// </summary>
        public void NavigateRight() {
            if(Items.Count == 0 || FocusedItemIndex == Items.Count -1) return;
            FocusedItemIndex++;
            NavigateAnchorColumn = CalcItemColumn(FocusedItem, FocusedItemIndex);
        }
        public void NavigateLeft() {
            if(Items.Count == 0 || FocusedItemIndex == 0) return;
            FocusedItemIndex--;
            NavigateAnchorColumn = CalcItemColumn(FocusedItem, FocusedItemIndex);
        }

        /// <summary>
        /// Moves focus one row down; with no focused item it focuses index 0. Ungrouped lists jump
        /// by AvailableVCount and stay put on the last row. In grouped lists, a collapsed header
        /// moves to the next index, and an expanded header enters its first row at the anchor
        /// column. A child on its group's last row moves to the index right after the group; any
        /// other child moves to the next row at the anchor column, clamped to the last child.
        /// </summary>
        public void NavigateDown() {
            if(Items.Count == 0) return;
            if(FocusedItem == null) {
                FocusedItemIndex = 0;
                return;
            }
            if(NavigateAnchorColumn == -1)
                NavigateAnchorColumn = CalcItemColumn(FocusedItem, FocusedItemIndex);
            if(!Owner.GetHasGroups()) {
                if(FocusedItemIndex + AvailableVCount >= Items.Count)
                    return;
                FocusedItemIndex += AvailableVCount;
            }
            else {
                int childrenCount = 0;
                int firstChildIndex = 0;
                if(Owner.GetIsGroupItem(FocusedItemIndex)) {
                    if(!Owner.GetIsGroupExpanded(FocusedItemIndex)) {
                        if(FocusedItemIndex + 1 >= Items.Count)
                            return;
                        FocusedItemIndex++;
                        return;
                    }
                    else {
                        childrenCount = Owner.GetGroupChildrenCount(FocusedItemIndex);
                        firstChildIndex = Owner.GetFirstChildIndex(FocusedItemIndex);
                        // Example: with anchor 3 in a group of 2 children, focus lands on column
                        // 1.
                        int validAnchor = Math.Min(NavigateAnchorColumn, childrenCount - 1);
                        FocusedItemIndex = firstChildIndex + validAnchor;
                        return;
                    }
                }
                else { // is groupchild
                    int groupIndex = Owner.GetParentIndex(FocusedItemIndex);
                    childrenCount = Owner.GetGroupChildrenCount(groupIndex);
                    firstChildIndex = Owner.GetFirstChildIndex(groupIndex);
                    int childIndex = FocusedItemIndex - firstChildIndex;
                    int rowIndex = CalcItemRowIndex(childIndex);
                    int totalRowCount = CalcItemRowCount(childrenCount);
                    if(rowIndex == totalRowCount - 1) { // is last line
                        if(firstChildIndex + childrenCount >= Items.Count)
                            return;
                        FocusedItemIndex = firstChildIndex + childrenCount;
                        return;
                    }
                    else {
                        // Example: child 5 at 4 per line is in row 1; with anchor 2 the target is
                        // 2 * 4 + 2 = 10, clamped to the last child when the row below is short.
                        int childFocusedIndex = (rowIndex + 1) * AvailableVCount + NavigateAnchorColumn;
                        if(childFocusedIndex >= childrenCount - 1) {
                            childFocusedIndex = childrenCount - 1;
                        }
                        FocusedItemIndex = firstChildIndex + childFocusedIndex;
                        return;

                    }
                }
            }
        }
        /// <summary>
        /// Ungrouped lists jump back by AvailableVCount. On a header, focus steps back by one when
        /// the previous index is not an expanded group or is this header's own parent; otherwise it
        /// lands on that group's last row at the anchor column. A child on its group's first row
        /// moves to the header, and any other child moves to the row above at the anchor column.
        /// </summary>
        public void NavigateUp() {
            if(Items.Count == 0 || FocusedItemIndex == 0) return;
            if(FocusedItem == null) {
                FocusedItemIndex = 0;
                return;
            }
            if(NavigateAnchorColumn == -1)
                NavigateAnchorColumn = CalcItemColumn(FocusedItem, FocusedItemIndex);
            if(!Owner.GetHasGroups()) {
                if(FocusedItemIndex - AvailableVCount < 0)
                    return;
                FocusedItemIndex -= AvailableVCount;
            }
            else if(Owner.GetIsGroupItem(FocusedItemIndex)) {
                int itemIndex = FocusedItemIndex - 1;

                if(!Owner.GetIsGroupExpanded(itemIndex) || Owner.GetParentIndex(FocusedItemIndex) == itemIndex) {
                    FocusedItemIndex--;
                    return;
                }
                else {
                    int childrenCount = Owner.GetGroupChildrenCount(itemIndex);
                    int firstChildIndex = Owner.GetFirstChildIndex(itemIndex);
                    int childRowsCount = CalcItemRowCount(childrenCount) - 1;
                    // Example: 10 children at 4 per line put the last row at 2; anchor 3 gives 11,
                    // which is clamped to child 9.
                    int focusedIndex = childRowsCount * AvailableVCount + NavigateAnchorColumn;
                    if(focusedIndex >= childrenCount)
                        focusedIndex = childrenCount - 1;
                    FocusedItemIndex = firstChildIndex + focusedIndex;
                    return;
                }
            }
            else { // is groupchild
                int groupIndex = Owner.GetParentIndex(FocusedItemIndex);
                int firstChildIndex = Owner.GetFirstChildIndex(groupIndex);
                int childIndex = FocusedItemIndex - firstChildIndex;
                int rowIndex = CalcItemRowIndex(childIndex);
                if(rowIndex == 0) {
                    FocusedItemIndex = groupIndex;
                }
                else {
                    int childFocusedIndex = (rowIndex - 1) * AvailableVCount + NavigateAnchorColumn;
                    FocusedItemIndex = firstChildIndex + childFocusedIndex;
                }
            }
        }

        /// <summary>
        /// Column of an item within its line. Headers are column 0, grouped children count from
        /// their group's first child, and ungrouped items count from 0; for example, index 10 at 4
        /// per line is column 2.
        /// </summary>
        private int CalcItemColumn(object item, int visibleIndex) {
            if(Owner.GetHasGroups()) {
                if(Owner.GetIsGroupItem(visibleIndex)) return 0;
                {// is groupchild
                    int groupIndex = Owner.GetParentIndex(visibleIndex);
                    if(groupIndex == -1) {
                        return 0;
                    }
                    int firstChildIndex = Owner.GetFirstChildIndex(groupIndex);
                    return (visibleIndex - firstChildIndex) % AvailableVCount;
                }
            }
            return visibleIndex % AvailableVCount;
        }

        /// <summary>
        /// Light invalidate visual container properties (like group or item class/styles).
        /// VirtualizationWrapPanel don't care about changing container properties outside of panel.
        /// WARN: If you change any values outside of the wrappanel for ListBoxItem (like Style or Classes) 
        ///   and for some reason wrappanel/listbox style will not be changed
        ///  (but this can occur only during reusing old item from the pool) you must call this.
        /// </summary>
        public void InvalidateGroupClasses() {
            // The full reset drops all children and the pool, so the next measure builds fresh
            // containers with the current classes.
            InvalidateLayout();
            InvalidateMeasure();
        }

        /// <summary>
        /// Like InvalidateGroupClasses but for non-grid purpoes
        /// </summary>
        public void InvalidateItemClasses() {
            InvalidateLayout();
            InvalidateMeasure();
        }

        /// <summary>
        /// Shares the WrapPanel Orientation property but defaults to Vertical here, where lines run
        /// across X and stack along Y.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            WrapPanel.OrientationProperty.AddOwner<VirtualizingWrapPanel>(new StyledPropertyMetadata<Orientation>(Orientation.Vertical));
        public static readonly StyledProperty<double> ItemWidthProperty =
            WrapPanel.ItemWidthProperty.AddOwner<VirtualizingWrapPanel>();
        public static readonly StyledProperty<double> ItemHeightProperty =
            WrapPanel.ItemHeightProperty.AddOwner<VirtualizingWrapPanel>();
        /// <summary>
        /// A value of 0, the default, makes UpdateUVSize use the fallback group depth of 22.
        /// </summary>
        public static readonly StyledProperty<double> GroupWidthProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(GroupWidth), 0d);
        public static readonly StyledProperty<double> GroupHeightProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(GroupHeight), 0d);
        public static readonly StyledProperty<double> ItemIndentProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(ItemIndent), 0d);
        /// <summary>
        /// Set on every container this panel creates or adopts to record the pool stack it returns
        /// to; containers without it are detached by RemoveItem.
        /// </summary>
        private static readonly AttachedProperty<object?> RecycleKeyProperty =
            AvaloniaProperty.RegisterAttached<VirtualizingWrapPanel, Control, object?>("RecycleKey");
        public static readonly StyledProperty<ListViewItemLayoutMode> ItemLayoutModeProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, ListViewItemLayoutMode>(nameof(ItemLayoutMode), ListViewItemLayoutMode.Wrap);
        public static readonly StyledProperty<string> ItemClassProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, string>(nameof(ItemClass));
        public static readonly StyledProperty<string> GroupClassProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, string>(nameof(GroupClass));
        /// <summary>
        /// Sentinel recycle key for items that are their own container; such containers are hidden
        /// rather than pooled.
        /// </summary>
        private static readonly object ItemIsItsOwnContainerKey = new object();
    }
}
