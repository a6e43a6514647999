/*
 * Lays out a virtualized list of items and group headers in wrapping lines inside a ScrollViewer.
 * It works in U/V coordinates, where U runs in the scrolling direction (Y for Vertical
 * orientation, X otherwise) and V runs across a line. On attach it finds an
 * IVirtualizingWrapPanelOwner ancestor, which supplies the items, the group structure and the
 * creation, preparation and clearing of containers. Each measure pass sizes items and headers,
 * works out how many items fit in a line, maps the scroll position to the first visible index and,
 * when needed, rebuilds the visible-item list, reusing containers from that list, from per-pass
 * caches and from a pool keyed by recycle key. Grouped layouts keep a list of header positions
 * along U that index lookup and bounds calculation binary-search. Arrange places each visible
 * container, and the navigation methods move the owner's focused index line by line while keeping
 * an anchor column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Visuals {
    /// <summary>
    /// Layout state is rebuilt lazily: InvalidateLayout sets forceClear and clears cacheReady and
    /// visibleItemsReady, and the next MeasureOverride acts on those flags, so most property
    /// changes only mark state and let measure redo the work.
    /// </summary>
    public class VirtualizingWrapPanel : Panel {
        /// <summary>
        /// Backing field of a direct property; SetAndRaise raises a change only when the value
        /// differs, and that change reaches OnPropertyChanged, which invalidates layout and
        /// measure.
        /// </summary>
        private bool mStretchItemVertically;
        public bool StretchItemVertically
        {
            get
            {
                return mStretchItemVertically;
            }
            set
            {
                SetAndRaise(StretchItemVerticallyProperty, ref mStretchItemVertically, value);
            }
        }
        /// <summary>
        /// Shares WrapPanel's Orientation property with a Vertical default; in Vertical mode U is Y
        /// and V is X, so items fill a line left to right, lines stack downward and scrolling is
        /// vertical.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            WrapPanel.OrientationProperty.AddOwner<VirtualizingWrapPanel>(new StyledPropertyMetadata<Orientation>(Orientation.Vertical));

        /// <summary>
        /// Zero, negative, NaN or infinite sizes count as unset; UpdateUVSize then measures a
        /// sample container, writes the result back into the property and marks it as calculated so
        /// viewport changes can reset it.
        /// </summary>
        public static readonly StyledProperty<double> ItemWidthProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(ItemWidth));
        public static readonly StyledProperty<double> ItemHeightProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(ItemHeight));
        public static readonly StyledProperty<double> GroupWidthProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(GroupWidth));
        public static readonly StyledProperty<double> GroupHeightProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(GroupHeight));
        public static readonly StyledProperty<double> ItemIndentProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, double>(nameof(ItemIndent));

        /// <summary>
        /// Tags each container with the recycle key it was created under; RemoveItem reads it to
        /// decide between discarding the container (null), only hiding it (the own-container
        /// sentinel) or clearing it and pushing it into visualPool.
        /// </summary>
        static readonly AttachedProperty<object?> RecycleKeyProperty = 
            AvaloniaProperty.RegisterAttached<VirtualizingWrapPanel, Control, object?>("RecycleKey");
        /// <summary>
        /// Sentinel recycle key for data items that are controls themselves; such controls stay
        /// children of the panel and are only hidden when they leave the view.
        /// </summary>
        static readonly object ItemIsItsOwnContainerKey = new object();

        /// <summary>
        /// Stack mode gives every item a full line of its own, since InsertItem marks each item as
        /// stretching across V and CalcAvailableVCount returns 1; Wrap fills lines with as many
        /// items as fit.
        /// </summary>
        public static readonly StyledProperty<ListViewItemLayoutMode> ItemLayoutModeProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, ListViewItemLayoutMode>(nameof(ItemLayoutMode), ListViewItemLayoutMode.Wrap);
        public static readonly StyledProperty<string?> ItemClassProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, string?>(nameof(ItemClass));
        public static readonly StyledProperty<string?> GroupClassProperty =
            AvaloniaProperty.Register<VirtualizingWrapPanel, string?>(nameof(GroupClass));
        public static readonly DirectProperty<VirtualizingWrapPanel, bool> StretchItemVerticallyProperty =
            AvaloniaProperty.RegisterDirect<VirtualizingWrapPanel, bool>(nameof(StretchItemVertically),
                o => o.StretchItemVertically, (o, v) => o.StretchItemVertically = v);

        /// <summary>
        /// Cursor for one UpdateVisibleItems pass: Current is the next free position, RowSizeU the
        /// U extent of the current line, ItemsInRow the count of items placed across V on it, and
        /// Items collects the placed entries in order.
        /// </summary>
        internal class WrapLayoutInfo {
            public Size AvailableSize { get; set; }
            public RectUV LayoutBounds { get; set; }
            public SizeUV TopLeft { get; set; }
            public SizeUV Current { get; set; }
            public double RowSizeU { get; set; }
            public int ItemsInRow { get; set; }
            public List<WrapItemInfo> Items { get; set; }

            /// <summary>
            /// Once the cursor reaches the viewport's end along U, any further item would start
            /// outside the view, so generation stops there.
            /// </summary>
            public bool StopGeneration {
                get { return Current.U >= LayoutBounds.EndU; }
            }

            public double ItemIndent { get; set; }

            /// <summary>
            /// Moves the cursor to the next line: U advances by the current line's extent plus the
            /// gap, and V returns to the line start. Example: Current.U 100, RowSizeU 50,
            /// ItemIndent 10 gives a new line at U 160.
            /// </summary>
            public void StartNewLine(WrapItemInfo nextInfo) {
                Current = new SizeUV(Current.U + RowSizeU + GetLineTopIndent(nextInfo), TopLeft.V);
                RowSizeU = 0;
                ItemsInRow = 0;
            }

            /// <summary>
            /// No gap is inserted between two consecutive group headers, such as a header followed
            /// directly by a nested group's header; every other line break gets ItemIndent.
            /// </summary>
            double GetLineTopIndent(WrapItemInfo next) {
                var current = Items?.Count > 0 ? Items[^1] : null;
                if(current.IsGroupItem && next.IsGroupItem) {
                    return 0;
                }
                return ItemIndent;
            }

            /// <summary>
            /// Places a line-spanning entry at V 0 without counting it in ItemsInRow, so it never
            /// fills up; ShouldStartNewLine breaks the line before the next entry because this one
            /// stretches.
            /// </summary>
            public void AddItemInDirectionU(WrapItemInfo item, SizeUV size) {
                item.Bounds = new RectUV(Current.U, 0, size.U, size.V);
                Items?.Add(item);
                RowSizeU = size.U;
            }

            /// <summary>
            /// A stretching entry shares its line with nothing, so a break is needed when either
            /// the previous or the next entry stretches; with nothing placed yet the first entry
            /// stays on the starting line.
            /// </summary>
            public bool ShouldStartNewLine(WrapItemInfo nextItem) {
                if(Items == null || Items.Count == 0) return false;
                WrapItemInfo current = Items[^1];
                return nextItem.StretchInVDirection || current.StretchInVDirection;
            }
            
            /// <summary>
            /// An item fits when its end stays within the layout's EndV; an empty line accepts one
            /// item even if it is wider. Example: items 100 wide, gap 10, EndV 430 take V 0, 110,
            /// 220 and 330, and a fifth would end at 540, so it breaks.
            /// </summary>
            public bool CanAddItemInVDirection(SizeUV itemSize) {
                return Current.V + itemSize.V <= LayoutBounds.EndV || ItemsInRow == 0;
            }

            /// <summary>
            /// Places the item at the cursor and moves V past it plus the gap, so the next item on
            /// the line starts ItemIndent after this one.
            /// </summary>
            public void AddItemInDirectionV(WrapItemInfo info, SizeUV size) {
                info.Bounds = new RectUV(Current.U, Current.V, size);
                Items?.Add(info);
                ItemsInRow++;
                Current = new SizeUV(Current.U, info.Bounds.EndV + ItemIndent);
                RowSizeU = size.U;
            }
        }

        /// <summary>
        /// One layout entry: the data item, its position in the owner's visible sequence, its UV
        /// bounds and its container; Generation records the last update pass that placed it, and
        /// entries are reused across passes together with their containers.
        /// </summary>
        public class WrapItemInfo {
            public object? DataItem { get; set; }
            public RectUV Bounds { get; set; }
            public int VisibleIndex { get; set; }
            public Control? Container { get; set; }
            public bool IsGroupItem { get; set; }
            public int Generation { get; set; }
            public bool StretchInVDirection { get; set; }
        }

        /// <summary>
        /// Width/height pair in scroll-relative terms; the orientation constructor swaps for
        /// Vertical, so width 100 and height 50 become U 50 and V 100.
        /// </summary>
        public struct SizeUV {
            public double U, V;
            public SizeUV() {
                U = 0;
                V = 0;
            }
            public SizeUV(double u, double v) {
                U = u;
                V = v;
            }
            public SizeUV(double width, double height, Orientation o) {
                if (o == Orientation.Vertical) {
                    U = height;
                    V = width;
                }
                else {
                    U = width;
                    V = height;
                }
            }
        }

        /// <summary>
        /// Rectangle in U/V terms; EndU and EndV give the far edges used for viewport checks and
        /// line breaking.
        /// </summary>
        public struct RectUV : IEquatable<RectUV> {
            public double U;
            public double V;
            public double SizeU;
            public double SizeV;

            public RectUV(double u, double v, double sizeU, double sizeV) {
                U = u;
                V = v;
                SizeU = sizeU;
                SizeV = sizeV;
            }
            public RectUV() : this(0, 0, 0, 0) { }
            /// <summary>
            /// In Vertical orientation Y and height map to U and X and width to V; ToRect performs
            /// the inverse mapping.
            /// </summary>
            public RectUV(Rect r, Orientation o) : this() {
                if (o == Orientation.Vertical) {
                    U = r.Y;
                    V = r.X;
                    SizeU = r.Height;
                    SizeV = r.Width;
                }
                else {
                    U = r.X; V = r.Y; SizeU = r.Width; SizeV = r.Height;
                }
            }

            public RectUV(double u, double v, SizeUV size) {
                U = u;
                V = v;
                SizeU = size.U;
                SizeV = size.V;
            }
            public double EndU {
                get { return U + SizeU; }
            }
            public double EndV {
                get { return V + SizeV; }
            }

            public Rect ToRect(Orientation orientation) {
                if (orientation == Orientation.Vertical) {
                    return new Rect(V, U, SizeV, SizeU);
                }
                return new Rect(U, V, SizeU, SizeV);
            }

            public bool Equals(RectUV other) {
                return U == other.U && V == other.V && SizeU == other.SizeU && SizeV == other.SizeV;
            }

            public static bool operator ==(RectUV left, RectUV right) {
                return left.Equals(right);
            }

            public static bool operator !=(RectUV left, RectUV right) {
                return !(left == right);
            }

            public override string ToString() {
                return $"{U},{V},{SizeU},{SizeV}";
            }
        }

        /// <summary>
        /// Cached position of a group header along U: U is where the header starts, ContentU where
        /// its children start, CaptionU the header's own length, and SizeU the extent that
        /// CacheGroup adds up for the entry.
        /// </summary>
        public class WrapGroupPositionInfo {
            public int VisibleIndex { get; set; }
            public double U { get; set; }
            public double CaptionU { get => ContentU - U;  }
            public double ContentU { get; set; }
            public double SizeU { get; set; }
            public double EndU { get => U + SizeU; }
        }

        /// <summary>
        /// The effective viewport drives virtualization, so the panel recomputes its viewport
        /// whenever the scroll viewer or its layout changes what is visible.
        /// </summary>
        public VirtualizingWrapPanel() {
            EffectiveViewportChanged += OnEffectiveViewportChanged;
        }

        public string? ItemClass {
            get { return GetValue(ItemClassProperty); }
            set { SetValue(ItemClassProperty, value); }
        }

        public string? GroupClass {
            get { return GetValue(GroupClassProperty); }
            set { SetValue(GroupClassProperty, value); }
        }

        public ListViewItemLayoutMode ItemLayoutMode {
            get { return GetValue(ItemLayoutModeProperty); }
            set { SetValue(ItemLayoutModeProperty, value); }
        }

        /// <summary>
        /// Class changes are applied to existing children right away; every listed layout property
        /// then resets caches and forces a full container rebuild on the next measure.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ItemClassProperty || change.Property == GroupClassProperty) {
                OnItemClassPropertyChanged(change);
            }
            if (change.Property == ItemIndentProperty || change.Property == ItemLayoutModeProperty ||
                 change.Property == ItemWidthProperty || change.Property == ItemHeightProperty ||
                 change.Property == GroupWidthProperty || change.Property == GroupHeightProperty ||
                 change.Property == OrientationProperty || change.Property == ItemClassProperty ||
                 change.Property == GroupClassProperty || change.Property == StretchItemVerticallyProperty) {

                InvalidateLayout();
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Swaps the old class for the new one on every child, headers and items alike, whichever
        /// of the two properties changed; empty values are neither removed nor added.
        /// </summary>
        void OnItemClassPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            string? old = e.OldValue as string;
            if(old != null && !string.IsNullOrEmpty(old)) {
                foreach (var control in Children) {
                    control.Classes.Remove(old);
                }
            }
            string? updated = e.NewValue as string;
            if(updated != null && !string.IsNullOrEmpty(updated)) {
                foreach (var control in Children) {
                    control.Classes.Add(updated);
                }
            }
        }

        /// <summary>
        /// Sets an absolute offset along U and keeps the other axis; nothing happens while no
        /// scroll viewer is attached.
        /// </summary>
        void SetScrollOffset(double u) {
            if(scrollViewer == null) return;
            var offset = scrollViewer.Offset;
            if (Orientation == Orientation.Vertical) {
                scrollViewer.Offset = new  Vector(offset.X, u);
            }
            else {
                scrollViewer.Offset = new Vector(u, offset.Y);
            }
        }

        /// <summary>
        /// Shifts the offset along U by a relative amount, positive toward the end of the list.
        /// </summary>
        void SetScrollOffsetDelta(double deltaU) {
            if (scrollViewer == null) return;
            var offset = scrollViewer.Offset;
            if (Orientation == Orientation.Vertical) {
                scrollViewer.Offset = new Vector(offset.X, offset.Y + deltaU);
            }
            else {
                scrollViewer.Offset = new Vector(offset.X + deltaU, offset.Y);
            }
        }

        /// <summary>
        /// Aligns the item's start with the viewport's start whenever any part of it is out of
        /// view. Example: viewport U 100..400 and item 380..430 scrolls by 280, putting the item at
        /// the top.
        /// </summary>
        protected internal virtual void ScrollIntoViewCoreTop(int visibleIndex) {
            var info = VisibleItems.FirstOrDefault(ii => ii.VisibleIndex == visibleIndex);
            // Bounds come from the live layout when the item is visible, otherwise from the
            // computed grid position.
            var bounds = info != null ? info.Bounds : CalculateItemBoundsByVisibleIndex(visibleIndex);
            if (bounds.EndU > ViewportUVBounds.EndU || bounds.U < ViewportUVBounds.U) {
                SetScrollOffsetDelta(bounds.U - ViewportUVBounds.U);
            }
        }

        /// <summary>
        /// Scrolls the least distance that shows the item: an item past the end is brought up to
        /// the end edge, one before the start down to the start edge. Example: viewport 100..400
        /// and item 380..430 scrolls by 30.
        /// </summary>
        protected internal virtual void ScrollIntoViewCore(int visibleIndex) {
            var info = VisibleItems.FirstOrDefault(ii => ii.VisibleIndex == visibleIndex);
            var bounds = info != null ? info.Bounds : CalculateItemBoundsByVisibleIndex(visibleIndex);
            if (bounds.EndU > ViewportUVBounds.EndU) {
                SetScrollOffsetDelta(bounds.EndU - ViewportUVBounds.EndU);
                return;
            }
            if (bounds.U < ViewportUVBounds.U) {
                SetScrollOffsetDelta(bounds.U - ViewportUVBounds.U);
                return;
            }
        }

        bool visibleItemsReady = false;

        /// <summary>
        /// Only marks state; the work happens in the next MeasureOverride, where forceClear makes
        /// UpdateVisibleItems drop every container and the group position cache is rebuilt.
        /// </summary>
        protected internal void InvalidateLayout() {
            visibleItemsReady = false;
            cacheReady = false;
            forceClear = true;
        }

        /// <summary>
        /// The effective viewport is deflated by the owner's padding before it is stored, so all
        /// viewport checks work inside the padded area.
        /// </summary>
        void OnEffectiveViewportChanged(object? sender, EffectiveViewportChangedEventArgs e) {
            var oldUV = ViewportUVBounds;
            ViewportBounds = Deflate(e.EffectiveViewport);
            ViewportUVBounds = new RectUV(ViewportBounds, Orientation);
            // Resetting a calculated item size to 0 makes UpdateUVSize measure the sample
            // container again; when the value actually changes, OnPropertyChanged also invalidates
            // the layout.
            ClearCalculatedItemSize();
            // A shift across lines moves every item's V position, so the visible list is marked
            // stale even if nothing moved along U.
            if (!MathUtils.AreClose(oldUV.V, ViewportUVBounds.V)) {
                visibleItemsReady = false;
            }
            Boolean viewportChanged = !MathUtils.AreClose(oldUV.U, ViewportUVBounds.U) ||
                        !MathUtils.AreClose(oldUV.EndU, ViewportUVBounds.EndU) ||
                        !MathUtils.AreClose(oldUV.V, ViewportUVBounds.V) ||
                        !MathUtils.AreClose(oldUV.EndV, ViewportUVBounds.EndV);
            if (viewportChanged) {
                InvalidateMeasure();
            }
        }

        public Orientation Orientation {
            get { return GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double ItemWidth {
            get { return GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }
        public double ItemHeight {
            get { return GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }
        public double GroupWidth {
            get { return GetValue(GroupWidthProperty); }
            set { SetValue(GroupWidthProperty, value); }
        }
        public double GroupHeight {
            get { return GetValue(GroupHeightProperty); }
            set { SetValue(GroupHeightProperty, value); }
        }
        public double ItemIndent {
            get { return GetValue(ItemIndentProperty); }
            set { SetValue(ItemIndentProperty, value); }
        }

        /// <summary>
        /// Assigned in UpdateOwner when the panel is attached; most members dereference it, so they
        /// are meant to run only while attached.
        /// </summary>
        protected internal IVirtualizingWrapPanelOwner Owner { get; private set; } = null!;

        /// <summary>
        /// Viewport in panel coordinates after padding is removed; ViewportUVBounds is the same
        /// rectangle in U/V terms.
        /// </summary>
        protected internal Rect ViewportBounds { get; protected set; }
        protected internal RectUV ViewportUVBounds { get; protected set; }
        /// <summary>
        /// Number of items per line, computed in every measure pass by CalcAvailableVCount.
        /// </summary>
        protected internal int AvailableVCount { get; protected set; }
        protected internal int TopItemVisibleIndex { get; protected set; }
        protected internal Size GroupSize { get; protected set; }
        protected internal Size ItemSize { get; protected set; }
        protected internal SizeUV ItemSizeUV { get; protected set; } = new SizeUV();
        protected internal SizeUV GroupSizeUV { get; protected set; } = new SizeUV();
        /// <summary>
        /// Captured only on the first measure with an empty viewport; its U/V origin anchors
        /// ungrouped items in CalculateItemBoundsByVisibleIndex.
        /// </summary>
        protected Rect RootBounds { get; private set; }
        protected RectUV RootUVBounds { get; private set; }

        /// <summary>
        /// Measure sizes items, fixes the line width in items, finds the first visible index from
        /// the scroll offset and regenerates visible entries only when the index, the line capacity
        /// or the viewport coverage requires it.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            // With no items but entries still shown, measure continues so UpdateVisibleItems can
            // remove them.
            if (ItemsCount == 0) {
                if(_visibleItems == null || _visibleItems.Count == 0) {
                    return new Size();
                }
            }
            UpdateUVSize(availableSize);
            // Before the first EffectiveViewportChanged arrives, the viewport is found by walking
            // up the visual tree.
            if (ViewportBounds.IsEmpty()) {
                ViewportBounds = GetViewportBounds();
                if(StretchItemVertically) {
                    ClearCalculatedItemSize();
                }
                ViewportUVBounds = new RectUV(ViewportBounds, Orientation);
                RootBounds = ViewportBounds;
                RootUVBounds = ViewportUVBounds;
            }

            int oldAvailableVCount = AvailableVCount;
            int lastTopItemVisibleIndex = TopItemVisibleIndex;
            AvailableVCount = CalcAvailableVCount(ViewportUVBounds);
            // Group extents depend on how many rows each group needs, so a change in items per
            // line invalidates the position cache.
            if(oldAvailableVCount != AvailableVCount) {
                cacheReady = false;
            }
            TopItemVisibleIndex = GetTopItemVisibleIndex(ScrollPosition);
            bool topItemVisibleIndexChanged = oldAvailableVCount != AvailableVCount ||
                                    lastTopItemVisibleIndex != TopItemVisibleIndex;

            if (topItemVisibleIndexChanged || ShouldUpdateVisibleItems(ViewportUVBounds)) {
                // UpdateVisibleItems returns a new list; entries left only in the old list are
                // removed inside it before the new list replaces the old one.
                _visibleItems = UpdateVisibleItems(TopItemVisibleIndex, availableSize, ViewportUVBounds);
            }
            return CalcItemsTotalSize(availableSize);
        }

        /// <summary>
        /// Only sizes the panel calculated itself are reset; sizes set by the user stay.
        /// </summary>
        void ClearCalculatedItemSize() {
            if (IsItemHeightCalculated) {
                ItemHeight = 0;
            }
            if (IsItemWidthCalculated) {
                ItemWidth = 0;
            }
        }

        bool ForceUpdateItemSize { get; set; } = false;

        /// <summary>
        /// For auto-sized owners, uses CalcBestSize for the auto dimensions and keeps the
        /// viewport's size for the others, then insets the result by the owner's padding.
        /// </summary>
        Rect CalcLayoutRect(Rect viewPort) {
            var layoutRect = viewPort;
            if (!Owner.IsAutoWidth && !Owner.IsAutoHeight)
                return layoutRect;
            var size = CalcBestSize();
            var width = Owner.IsAutoWidth ? size.Width : viewPort.Width;
            var height = Owner.IsAutoHeight ? size.Height : viewPort.Height;
            var padding = Owner.Padding;

            return new Rect(viewPort.X + padding.Left, viewPort.Y + padding.Top,
                width - padding.Width(), height - padding.Height());
        }

        /// <summary>
        /// Counts completed UpdateVisibleItems passes.
        /// </summary>
        internal int UpdateVisibleItemsCount { get; set; }

        /// <summary>
        /// Reports the full scrollable extent rather than just the visible part. Example,
        /// ungrouped: 10 items, 4 per line, item U 50 and gap 10 give 3 lines and 3*50+2*10 = 170
        /// along U; grouped extents end where the last cached header entry ends.
        /// </summary>
        Size CalcItemsTotalSize(Size availableSize) {
            if (ItemsCount == 0)
                return new Size(0, 0);

            double sizeV = AvailableVCount * ItemSizeUV.V + Math.Max(0, AvailableVCount - 1) * ItemIndent;
            double sizeU = 0;
            if (!Owner.GetHasGroups()) {
                var lineUCount = CalcLineUCount();
                sizeU = ItemSizeUV.U * lineUCount + Math.Max(0, lineUCount - 1) * ItemIndent;
            }
            else {
                var list = cachedPosition;
                sizeU = list[list.Count - 1].EndU;
            }
            Size size;
            if (Orientation == Orientation.Vertical)
                size = new Size(Math.Min(availableSize.Width, sizeV), Math.Min(availableSize.Height, sizeU));
            else
                size = new Size(Math.Min(availableSize.Width, sizeU), Math.Min(availableSize.Height, sizeV));

            // Padding is added after clamping to the available size.
            size += new Size(Owner.Padding.Width(), Owner.Padding.Height());

            return size;
        }

        bool InPopup => TopLevel.GetTopLevel(this) is PopupRoot;

        /// <summary>
        /// Ceiling division: 10 items at 4 per line need 2 full lines plus 1 partial, so 3.
        /// </summary>
        int CalcLineUCount() {
            return ItemsCount / AvailableVCount + ((ItemsCount % AvailableVCount) > 0 ? 1 : 0);
        }

        /// <summary>
        /// Extent covered by the current visible entries only: from the first entry's start to the
        /// last entry's end along U, and a full line across V.
        /// </summary>
        Size CalcVisibleItemsTotalSize(Size availableSize) {
            if (_visibleItems.Count == 0)
                return new Size(0, 0);

            double sizeV = AvailableVCount * ItemSizeUV.V;
            List<WrapItemInfo> list = _visibleItems;
            double sizeU = list[list.Count - 1].Bounds.EndU - _visibleItems[0].Bounds.U;
            if (Orientation == Orientation.Vertical)
                return new Size(Math.Min(availableSize.Width, sizeV), Math.Min(availableSize.Height, sizeU));
            else
                return new Size(Math.Min(availableSize.Width, sizeU), Math.Min(availableSize.Height, sizeV));
        }

        /// <summary>
        /// Arranges only the visible entries; containers that are hidden or pooled are not
        /// arranged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            if (_visibleItems.Count == 0)
                return new Size(0, 0);

            for (int i = 0; i < _visibleItems.Count; i++) {
                var item = _visibleItems[i];
                ArrangeItem(item, finalSize);
            }
            return finalSize;
        }

        /// <summary>
        /// Stretching entries take the whole final width (Vertical) or height (Horizontal) across
        /// V; the stored bounds are updated too, so later scroll and viewport checks use the
        /// arranged size.
        /// </summary>
        void ArrangeItem(WrapItemInfo itemInfo, Size finalSize) {
            var itemControl = itemInfo.Container;
            if (itemControl != null) {
                if (itemInfo.StretchInVDirection) {
                    var size = itemInfo.Bounds;
                    size.SizeV = Orientation == Orientation.Vertical ? finalSize.Width : finalSize.Height;
                    itemInfo.Bounds = size;
                }
                var itemFinalRect = itemInfo.Bounds.ToRect(Orientation);
                itemControl.Arrange(itemFinalRect);
                // Registering arranged containers lets the scroll viewer keep its anchor stable
                // when content above changes.
                scrollViewer?.RegisterAnchorCandidate(itemControl);
            }
        }

        /// <summary>
        /// Regeneration is needed when the list is empty or stale, the first entry has scrolled
        /// fully out, the entry before it would already reach into the view, the last entry starts
        /// past the end, or the entry after it would start inside the view.
        /// </summary>
        bool ShouldUpdateVisibleItems(RectUV viewportBounds) {
            if (_visibleItems == null || _visibleItems.Count == 0 || !visibleItemsReady) {
                return true;
            }
            var first = _visibleItems[0];
            var firstBounds = first.Bounds;
            if (firstBounds.EndU <= viewportBounds.U) {
                return true;
            }
            if (_visibleItems[0].VisibleIndex > 0) {
                int prevVisibleIndex = _visibleItems[0].VisibleIndex - 1;
                // The previous item's position is computed from the grid, because it has no entry
                // in the visible list.
                var prevItemU = CalculateItemBoundsByVisibleIndex(prevVisibleIndex).EndU;
                if (prevItemU > viewportBounds.U ) {
                    return true;
                }
            }
            var last = _visibleItems[_visibleItems.Count - 1];
            if (last.Bounds.U >= ViewportUVBounds.EndU) {
                return true;
            }
            if (last.VisibleIndex < ItemsCount - 1) {
                int nextVisibleIndex = last.VisibleIndex + 1;
                var nextItemU  = CalculateItemBoundsByVisibleIndex(nextVisibleIndex).U;
                if (nextItemU < viewportBounds.EndU) {
                    return true;
                }
            }
            return false;
        }

        int GenerationIndex { get; set; } = 0;

        /// <summary>
        /// Regenerates entries from topItemVisibleIndex onward in three phases: new entries before
        /// the first kept entry, reuse of kept entries in order, then new entries after them,
        /// stopping once the cursor passes the viewport end along U.
        /// </summary>
        List<WrapItemInfo> UpdateVisibleItems(int topItemVisibleIndex, Size availableSize, RectUV layoutRect) {
            if (forceClear) {
                Clear();
            }
            // The group cache is rebuilt first because CalcTopLeftPosition and the bounds lookups
            // below depend on it.
            CheckRebuildCache();
            // Entries that left the view are moved into cachedItems or cachedGroups with hidden
            // containers, so the insertions below can take those containers from GetFromPool
            // before anything is pooled or created.
            RemoveItemsBeforeViewport(layoutRect, topItemVisibleIndex);
            RemoveItemsAfterViewport(layoutRect);

            int itemCount = ItemsCount;

            // Each pass gets a new generation; every entry placed below is stamped with it, and
            // RemoveOldGenerationItems drops the rest.
            GenerationIndex++;

            if (itemCount == 0) {
                RemoveOldGenerationItems();
                UpdateVisibleItemsCount++;
                visibleItemsReady = true;
                return new List<WrapItemInfo>();
            }

            var topLeft = CalcTopLeftPosition(topItemVisibleIndex);

            var layoutInfo = new WrapLayoutInfo() { 
                AvailableSize = availableSize, LayoutBounds = layoutRect, 
                TopLeft = new SizeUV(topLeft.U, topLeft.V), Current = new SizeUV(topLeft.U, topLeft.V), 
                Items = new List<WrapItemInfo>(60), ItemIndent = ItemIndent
            };

            int currentIndex;
            // Without kept entries this bound equals itemCount, so the first loop generates
            // everything. Example: top index 10 with kept entries starting at 13 creates new
            // entries for 10, 11 and 12, then reuses the kept ones from 13.
            int firstItemInListViewIndex = _visibleItems.Count > 0 ? (_visibleItems[0]).VisibleIndex : itemCount;

            for (currentIndex = topItemVisibleIndex; currentIndex < firstItemInListViewIndex && currentIndex < itemCount; currentIndex++) {
                // At least one item is always placed, so a viewport too small for a whole line
                // still shows the top item.
                if (layoutInfo.StopGeneration && layoutInfo.Items.Count > 0) {
                    break;
                }
                InsertItem(Owner.GetItemByIndex(currentIndex), currentIndex, layoutInfo);
            }

            int vItemIndex = 0;
            // Kept entries are paired with consecutive indices; if an entry's index or data no
            // longer matches, InsertItem refreshes it and GetOrCreateElement re-prepares its
            // container.
            while (vItemIndex < _visibleItems.Count && currentIndex < itemCount) {
                if (layoutInfo.StopGeneration) 
                    break;
                var info = _visibleItems[vItemIndex];
                if (!InsertItem(Owner.GetItemByIndex(currentIndex), currentIndex, layoutInfo, info))
                    break;

                vItemIndex++;
                currentIndex++;
            }

            while (currentIndex < itemCount) {
                if (layoutInfo.StopGeneration)
                    break;
                InsertItem(Owner.GetItemByIndex(currentIndex), currentIndex, layoutInfo);
                currentIndex++;
            }

            // _visibleItems still holds the previous list here; entries in it that were not reused
            // this pass, and any cached entries GetFromPool did not consume, are released.
            RemoveOldGenerationItems();
            UpdateVisibleItemsCount++;
            visibleItemsReady = true;
            return layoutInfo.Items;
        }

        /// <summary>
        /// Runs only under forceClear; bumping the generation first makes every visible entry old,
        /// so all of them are released, then all remaining children and pooled containers are
        /// dropped.
        /// </summary>
        void Clear() {
            if (!forceClear) {
                return;
            }
            try {
                GenerationIndex++;
                RemoveOldGenerationItems();
                while (Children.Count > 0) {
                    Children[0].ClearValue(RecycleKeyProperty);
                    RemoveInternalChild(Children[0]);
                }
                visualPool.Clear();
            }
            finally {
                forceClear = false;
                cacheReady = false;
            }
        }

        /// <summary>
        /// One stack of detached containers per recycle key; the last container returned is the
        /// first one reused.
        /// </summary>
        readonly Dictionary<object, Stack<Control>> visualPool = new Dictionary<object, Stack<Control>>();

        /// <summary>
        /// Iterates over a copy because RemoveItem also removes each entry from _visibleItems.
        /// </summary>
        void RemoveOldGenerationItems() {
            var infos = new WrapItemInfo[_visibleItems.Count];
            _visibleItems.CopyTo(infos);

            for (int i = 0; i < infos.Length; i++) {
                if (infos[i].Generation != GenerationIndex) {
                    RemoveItem(infos[i]);
                }
            }
            for (int i = 0; i < cachedGroups.Count; i++) {
                RemoveItem(cachedGroups[i]);
            }
            for (int i = 0; i < cachedItems.Count; i++) {
                RemoveItem(cachedItems[i]);
            }
            cachedItems.Clear();
            cachedGroups.Clear();
        }

        /// <summary>
        /// Places one entry at the layout cursor and gives it a measured container; returns false
        /// only when a needed line break passed the viewport end, in which case nothing is placed.
        /// </summary>
        bool InsertItem(object item, int visibleIndex, WrapLayoutInfo layoutInfo, WrapItemInfo? info = null) {
            if (info == null) {
                info = new WrapItemInfo();
            }
            // Group status and stretching are looked up again only when the entry now stands for
            // different data or a different index.
            if(info.DataItem != item || info.VisibleIndex != visibleIndex) {
                bool isGroupItem = Owner.GetIsGroupItem(visibleIndex);
                info.StretchInVDirection = ItemLayoutMode == ListViewItemLayoutMode.Stack || isGroupItem;
                info.DataItem = item;
                info.VisibleIndex = visibleIndex;
                info.IsGroupItem = isGroupItem;
            }
            if(layoutInfo.ShouldStartNewLine(info)) {
                layoutInfo.StartNewLine(info);
                if (layoutInfo.StopGeneration)
                    return false;
            }

            // Headers always take a full line sized from GroupSize, so they skip the fit check
            // that items go through.
            if (info.IsGroupItem) {
                info.Container = GetOrCreateElement(info);
                SetGroupContainerSize(info.Container, GroupSize);
                CheckUpdateContainerClasses(info.Container, GroupClass);
                info.Container.Measure(GroupSize);
                info.Generation = GenerationIndex;
                layoutInfo.AddItemInDirectionU(info, GroupSizeUV);
                return true;
            }
            // When the item does not fit on the current line the cursor wraps, and the wrap itself
            // may end generation.
            if (!layoutInfo.CanAddItemInVDirection(ItemSizeUV)) {
                layoutInfo.StartNewLine(info);
                if (layoutInfo.StopGeneration)
                    return false;
            }
            info.Container = GetOrCreateElement(info);
            SetContainerSize(info.Container, ItemSize);
            CheckUpdateContainerClasses(info.Container, ItemClass);
            info.Container.Measure(ItemSize);
            info.Generation = GenerationIndex;
            if (info.StretchInVDirection) {
                layoutInfo.AddItemInDirectionU(info, ItemSizeUV);
            }
            else {
                layoutInfo.AddItemInDirectionV(info, ItemSizeUV);
            }
            return true;
        }

        /// <summary>
        /// In Stack mode the dimension across lines is cleared so the container can take the full
        /// line at arrange; otherwise both dimensions are fixed to the item size, and unusable
        /// values are cleared instead.
        /// </summary>
        void SetContainerSize(Control infoContainer, Size size) {
            if (IsInvalidSizeValue(size.Width) || (Orientation == Orientation.Vertical && ItemLayoutMode == ListViewItemLayoutMode.Stack)) {
                infoContainer.ClearValue(WidthProperty);
            }
            else {
                infoContainer.SetValue(WidthProperty, size.Width);
            }
            if (IsInvalidSizeValue(size.Height) || ((Orientation == Orientation.Horizontal && ItemLayoutMode == ListViewItemLayoutMode.Stack))) {
                infoContainer.ClearValue(HeightProperty);
            }
            else {
                infoContainer.SetValue(HeightProperty, size.Height);
            }
        }

        /// <summary>
        /// Headers always span the line, so the dimension across V is cleared and only the
        /// dimension along U is fixed from GroupSize.
        /// </summary>
        void SetGroupContainerSize(Control infoContainer, Size size) {
            if (((Orientation == Orientation.Vertical)) || IsInvalidSizeValue(size.Width)) {
                infoContainer.ClearValue(WidthProperty);
            }
            else {
                infoContainer.SetValue(WidthProperty, size.Width);
            }
            if (Orientation == Orientation.Horizontal || IsInvalidSizeValue(size.Height)) {
                infoContainer.ClearValue(HeightProperty);
            }
            else {
                infoContainer.SetValue(HeightProperty, size.Height);
            }
        }

        /// <summary>
        /// Empty or null class names add nothing.
        /// </summary>
        void CheckUpdateContainerClasses(Control container, string? className) {
            if (!string.IsNullOrEmpty(className)) {
                container.Classes.Add(className);
            }
        }

        /// <summary>
        /// Focus state lives in the owner; these properties only forward to it.
        /// </summary>
        public int FocusedItemIndex { get => Owner.FocusedIndex; set => Owner.FocusedIndex = value; }
        public object? FocusedItem { get => Owner.FocusedItem; set => Owner.FocusedItem = value; }

        /// <summary>
        /// An entry's own container is shown again and re-prepared only when its DataContext
        /// differs from the data item; otherwise the container comes from the caches or the pool,
        /// is created new, or is the data item itself when the owner needs no container.
        /// </summary>
        Control GetOrCreateElement(WrapItemInfo info) {
            var item = info.DataItem;
            int index = info.VisibleIndex;
            if (info.Container != null) {
                info.Container.IsVisible = true;
                if (info.Container.DataContext != info.DataItem) {
                    Owner.PrepareItemContainer(info.Container, item, index); 
                    Owner.ItemContainerPrepared(info.Container, item, index);  
                }
                return info.Container;
            }

            if (Owner.NeedsContainer(item, index, out object? recycleKey)) {
                return GetFromPool(info, recycleKey) ?? CreateElement(item, index, recycleKey);
            }
            return GetItemAsOwnContainer(item, index);
        }

        /// <summary>
        /// The container becomes the owner's logical child before it is added to the visual
        /// children.
        /// </summary>
        protected void AddInternalChild(Control control) {
            Owner.AddLogicalChild(control);
            Children.Add(control);
        }

        /// <summary>
        /// The item is a control that serves as its own container; the sentinel recycle key marks
        /// it as already prepared and added, so later calls only make it visible again.
        /// </summary>
        Control GetItemAsOwnContainer(object item, int index) {
            var control = (Control)item;
            if (!control.IsSet(RecycleKeyProperty)) {
                Owner.PrepareItemContainer(control, control, index);
                AddInternalChild(control);
                control.SetValue(RecycleKeyProperty, ItemIsItsOwnContainerKey);
                Owner.ItemContainerPrepared(control, item, index);
            }
            control.IsVisible = true;
            return control;
        }

        /// <summary>
        /// The recycle key is stored before preparation so RemoveItem can later route the container
        /// back to the matching pool.
        /// </summary>
        Control CreateElement(object item, int index, object? recycleKey) {
            var element = Owner.CreateItemContainer(item, index, recycleKey);
            element.SetValue(RecycleKeyProperty, recycleKey);
            Owner.PrepareItemContainer(element, item, index);
            AddInternalChild(element);
            Owner.ItemContainerPrepared(element, item, index);
            return element;
        }

        /// <summary>
        /// Containers of entries that just left the view are reused first; they are still children
        /// of the panel, so they are only shown and re-prepared, and they are picked by header or
        /// item kind rather than by recycle key. Pooled containers come next and are re-added when
        /// detached. A null key means no reuse.
        /// </summary>
        Control? GetFromPool(WrapItemInfo info, object? recycleKey) {
            if (recycleKey == null)
                return null;

            var item = info.DataItem;
            int index = info.VisibleIndex;
            List<WrapItemInfo> itemsCache = info.IsGroupItem ? cachedGroups : cachedItems;

            if (itemsCache.Count > 0) {
                var itemInfo = itemsCache[itemsCache.Count - 1];
                itemsCache.RemoveAt(itemsCache.Count - 1);
                if (itemInfo.Container != null) {
                    itemInfo.Container.IsVisible = true;
                    Owner.PrepareItemContainer(itemInfo.Container, item, index);
                    Owner.ItemContainerPrepared(itemInfo.Container, item, index);
                    return itemInfo.Container;
                }
            }

            if (visualPool.TryGetValue(recycleKey, out var pool) && pool.Count > 0) {
                var visualContainer = pool.Pop();
                visualContainer.IsVisible = true;
                if (visualContainer.GetVisualParent() == null) {
                    AddInternalChild(visualContainer);
                }
                Owner.PrepareItemContainer(visualContainer, item, index);
                Owner.ItemContainerPrepared(visualContainer, item, index);
                return visualContainer;
            }
            return null;
        }

        /// <summary>
        /// The stack for a key is created on first use.
        /// </summary>
        void ReturnToPool(object recycleKey, Control element) {
            if (!visualPool.TryGetValue(recycleKey, out var pool)) {
                pool = new Stack<Control>();
                visualPool.Add(recycleKey, pool);
            }
            pool.Push(element);
        }

        /// <summary>
        /// Trims from the end every entry that starts at or beyond the viewport end along U,
        /// keeping it with a hidden container for reuse in this pass.
        /// </summary>
        void RemoveItemsAfterViewport(RectUV viewportBounds) {
            while(_visibleItems.Count > 0 && _visibleItems[_visibleItems.Count - 1].Bounds.U >= viewportBounds.EndU ) {
                if (_visibleItems[^1].IsGroupItem) {
                    cachedGroups.Add(_visibleItems[_visibleItems.Count - 1]);
                }
                else {
                    cachedItems.Add(_visibleItems[_visibleItems.Count - 1]);
                }
                _visibleItems[_visibleItems.Count - 1].Container!.IsVisible = false;
                _visibleItems.RemoveAt(_visibleItems.Count - 1);
            }
        }

        /// <summary>
        /// Trims from the front every entry whose index lies before the new top index.
        /// </summary>
        void RemoveItemsBeforeViewport(RectUV viewportBounds, int topItemVisibleIndex) {
            while (_visibleItems.Count > 0 && _visibleItems[0].VisibleIndex < topItemVisibleIndex ) {
                if (_visibleItems[0].IsGroupItem) {
                    cachedGroups.Add(_visibleItems[0]);
                }
                else {
                    cachedItems.Add(_visibleItems[0]);
                }
                _visibleItems[0].Container!.IsVisible = false;
                _visibleItems.RemoveAt(0);
            }
        }

        ScrollViewer? scrollViewer;
        /// <summary>
        /// The scroll viewer is needed for offsets and anchor registration, and the owner is looked
        /// up here, so both are available before the first measure.
        /// </summary>
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            scrollViewer = this.FindAncestorOfType<ScrollViewer>();
            scrollViewer!.ScrollChanged += ScrollViewerOnScrollChanged;
            UpdateOwner();
        }

        void ScrollViewerOnScrollChanged(object? sender, ScrollChangedEventArgs e) {
        }

        /// <summary>
        /// Having no owner is an error because nearly every layout step queries it; once found, the
        /// owner is given the panel via UpdateParameters.
        /// </summary>
        void UpdateOwner() {
            Owner = this.FindAncestorOfType<IVirtualizingWrapPanelOwner>()!;
            if(Owner == null) {
                throw new Exception("VirtualizingWrapPanelOwner not found.");
            }
            Owner?.UpdateParameters(this);
        }

        /// <summary>
        /// Without a scroll viewer ScrollPosition reads 0 and the offset helpers do nothing.
        /// </summary>
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            scrollViewer = null;
        }

        protected void RemoveInternalChild(Control child) {
            Owner.RemoveLogicalChild(child);
            Children.Remove(child);
        }

        /// <summary>
        /// A null key means the container was not made for reuse, so it is dropped; the
        /// own-container sentinel only hides the control; any other key clears it through the
        /// owner, pools it and detaches it. In every case the entry leaves _visibleItems.
        /// </summary>
        void RemoveItem(WrapItemInfo item) {
            if (item.Container == null) {
                _visibleItems.Remove(item);
                return;
            }
            scrollViewer?.UnregisterAnchorCandidate(item.Container);

            var recycleKey = item.Container.GetValue(RecycleKeyProperty);
            if (recycleKey == null) {
                RemoveInternalChild(item.Container);
            }
            else if (recycleKey == ItemIsItsOwnContainerKey) {
                item.Container.IsVisible = false;
            }
            else {
                Owner.ClearItemContainer(item.Container);
                ReturnToPool(recycleKey, item.Container);
                RemoveInternalChild(item.Container);
            }
            _visibleItems.Remove(item);
        }

        bool IsItemWidthCalculated { get; set; }
        bool IsItemHeightCalculated { get; set; }

        /// <summary>
        /// Resolves item and header sizes and their UV forms before any layout math; values
        /// assigned to the size properties here go through OnPropertyChanged, which invalidates the
        /// layout when the value changes.
        /// </summary>
        void UpdateUVSize(Size availableSize) {
            if (IsInvalidSizeValue(ItemWidth) || IsInvalidSizeValue(ItemHeight)) {
                var bestSize = CalcItemBestSize(availableSize, ItemWidth, ItemHeight);
                if(IsInvalidSizeValue(ItemWidth)) {
                    ItemWidth = bestSize.Width;
                    IsItemWidthCalculated = true;
                }
                if (IsInvalidSizeValue(ItemHeight)) {
                    ItemHeight = bestSize.Height;
                    IsItemHeightCalculated = true;
                }
                // Both item dimensions are clamped to at least 8, which keeps divisions by item
                // size away from zero.
                ItemHeight = Math.Max(ItemHeight, 8);
                ItemWidth = Math.Max(ItemWidth, 8);
            }

            // Only the header dimension along U matters (height in Vertical, width in Horizontal),
            // so a best size is measured only when that one is unset.
            if (((IsInvalidSizeValue(GroupHeight) && Orientation == Orientation.Vertical) ||
                (IsInvalidSizeValue(GroupWidth) && Orientation == Orientation.Horizontal))) {
                var groupBestSize = CalcGroupBestSize(availableSize, GroupWidth, GroupHeight);
                GroupWidth = IsInvalidSizeValue(GroupWidth) ? groupBestSize.Width : GroupWidth;
                GroupHeight = IsInvalidSizeValue(GroupHeight) ? groupBestSize.Height : GroupHeight;

                GroupHeight = Math.Max(GroupHeight, 8);
                GroupWidth = Math.Max(GroupWidth, 8);
            }

            // A header spans the full available size across V and uses the group size along U;
            // Vertical with 400x300 available and GroupHeight 22 gives a 400x22 header, U 22 and V
            // 400.
            double itemHeight = Orientation == Orientation.Horizontal ? availableSize.Height : GroupHeight;
            double itemWidth = (Orientation == Orientation.Vertical) ? availableSize.Width : GroupWidth;

            ItemSize = new Size(ItemWidth, ItemHeight);
            GroupSize = new Size(itemWidth, itemHeight);
            ItemSizeUV = new SizeUV(ItemWidth, ItemHeight, Orientation);
            GroupSizeUV = new SizeUV(itemWidth, itemHeight, Orientation);
            // Nested group levels beyond the first shrink the room for items across V; with 3
            // levels and an indent of 16 that is 32.
            TotalGroupLevelIndent = Math.Max(0, Owner.MaxGroupLevel - 1) * Owner.GroupLevelIndent;
        }

        /// <summary>
        /// NaN, zero, negative and infinite values all count as unset.
        /// </summary>
        bool IsInvalidSizeValue(double value) {
            return Double.IsNaN(value) || value <= 0 || double.IsInfinity(value);
        }

        protected internal Control? ItemBestSizeContainer { get; private set; } = null;
        protected internal Control? GroupBestSizeContainer { get; private set; } = null;

        /// <summary>
        /// Measures one sample item in a reused container to find the natural item size; it is
        /// added to Children only for the measure and removed again. With no sample item, 64x64 is
        /// used.
        /// </summary>
        Size CalcItemBestSize(Size availableSize, double width, double height) {
            var itemIndex = Owner.GetOriginDataItemIndex();
            if (itemIndex == -1)
                return new Size(64, 64);
            var item = Owner.GetItemByIndex(itemIndex);
            if (ItemBestSizeContainer == null) {
                Owner.NeedsContainer(item, itemIndex, out object? recycleKey);
                ItemBestSizeContainer = Owner.CreateItemContainer(item, itemIndex, recycleKey);
            }
            Owner.PrepareItemContainer(ItemBestSizeContainer, item, itemIndex);
            UpdateOriginControlSize(ItemBestSizeContainer, width, height);
            Children.Add(ItemBestSizeContainer);
            ItemBestSizeContainer!.Measure(availableSize);
            Children.Remove(ItemBestSizeContainer);
            // With vertical stretching, the item takes the viewport's extent across the line: its
            // height in Vertical mode when valid, otherwise the viewport's width.
            if(StretchItemVertically) {
                if (Orientation == Orientation.Vertical) {
                    if(!IsInvalidSizeValue(ViewportBounds.Height)) {
                        return new Size(ItemBestSizeContainer.DesiredSize.Width, ViewportBounds.Height);
                    }
                }
                if (!IsInvalidSizeValue(ViewportBounds.Width)) {
                    return new Size(ViewportBounds.Width, ItemBestSizeContainer.DesiredSize.Height);
                }
            }
            return ItemBestSizeContainer.DesiredSize;
        }

        void UpdateOriginControlSize(Control control, double width, double height) {
            if (!IsInvalidSizeValue(width)) {
                control.Width = width;
            }
            else {
                control.ClearValue(WidthProperty);
            }
            if (!IsInvalidSizeValue(height)) {
                control.Height = height;
            }
            else {
                control.ClearValue(HeightProperty);
            }
        }

        /// <summary>
        /// Same sampling for headers, with 22x22 when there is no sample header.
        /// </summary>
        Size CalcGroupBestSize(Size availableSize, double width, double height) {
            var itemIndex = Owner.GetOriginGroupItemIndex();
            if (itemIndex == -1)
                return new Size(22, 22);
            var item = Owner.GetItemByIndex(itemIndex);
            if(GroupBestSizeContainer == null) {
                Owner.NeedsContainer(item, itemIndex, out object? recycleKey);
                GroupBestSizeContainer = Owner.CreateItemContainer(item, itemIndex, recycleKey);
            }
            Owner.PrepareItemContainer(GroupBestSizeContainer, item, itemIndex);
            UpdateOriginControlSize(GroupBestSizeContainer, width, height);
            Children.Add(GroupBestSizeContainer);
            GroupBestSizeContainer!.Measure(availableSize);
            Children.Remove(GroupBestSizeContainer);

            return GroupBestSizeContainer!.DesiredSize;
        }

        /// <summary>
        /// NaN and zero fall back to the default; other values, negative ones included, pass
        /// through.
        /// </summary>
        double GetItemSize(double size, double defaultSize) {
            if (Double.IsNaN(size) || size == 0)
                return defaultSize;
            return size;
        }

        /// <summary>
        /// Counts the items that fit across V once nested-group indentation is taken off. Example:
        /// V 430, gap 10, item V 100 gives (430+10)/(100+10) = 4; the count is at least 1 and at
        /// most the item count, and also at most MaxColumnCount when the owner sizes its width
        /// automatically.
        /// </summary>
        protected virtual int CalcAvailableVCount(RectUV viewportBounds) {
            if (ItemLayoutMode == ListViewItemLayoutMode.Stack)
                return 1;
            int availableVCount = 0;
            double viewportSizeV = Math.Max(0, viewportBounds.SizeV - TotalGroupLevelIndent );  
            availableVCount = Math.Max(1, (int)((viewportSizeV + ItemIndent)/ (ItemSizeUV.V + ItemIndent)));
            if (Owner.IsAutoWidth)
                return Math.Max(1, Math.Min(Owner.MaxColumnCount, Math.Min(Owner.ItemsCount, availableVCount)));
            return Math.Max(1, Math.Min(Owner.ItemsCount, availableVCount));
        }
        protected double TotalGroupLevelIndent { get; private set; }

        /// <summary>
        /// Takes the first ancestor with a non-zero size that can be mapped into this panel,
        /// deflates it by padding, converts it into panel coordinates and intersects it with the
        /// area of non-negative X and Y; with no such ancestor the result is empty.
        /// </summary>
        Rect GetViewportBounds() {
            var current = this.GetVisualParent();
            Rect bounds = new Rect();
            while (current != null) {
                if (current.Bounds.Width != 0 || current.Bounds.Height != 0) {
                    Matrix? transf = current.TransformToVisual(this);
                    if (transf.HasValue) {
                        var matrix = transf.GetValueOrDefault();
                        Rect childBounds = Deflate(new Rect(0, 0, current.Bounds.Width, current.Bounds.Height));
                        bounds = childBounds.TransformToAABB(matrix);
                        break;
                    }
                }
                current = current.GetVisualParent();
            }
            return bounds.Intersect(new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity));
        }
        /// <summary>
        /// Shrinks a rectangle by the owner's padding on all sides.
        /// </summary>
        Rect Deflate(Rect r) {
            var p = Owner.Padding;
            return new Rect(r.X + p.Left, r.Y + p.Top , r.Width - p.Width(), r.Height - p.Height());
        }
        /// <summary>
        /// Padding with every side negated.
        /// </summary>
        Thickness GetDeflatePadding() {
            var p = Owner.Padding;
            return new Thickness(-p.Left, -p.Top, -p.Right, -p.Bottom);
        }

        /// <summary>
        /// Maps an offset along U to the index of the first entry of the line at that offset.
        /// </summary>
        protected internal int GetTopItemVisibleIndex(double pos) {
            if (!Owner.GetHasGroups()) {
                return CalcSimpleItemIndexByPosition(pos);
            }
            return CalcGroupedItemIndexByPosition(pos);
        }

        internal List<WrapGroupPositionInfo> CachedPosition {
            get { return cachedPosition; }
        }

        int CalcGroupedItemIndexByPosition(double pos) {
            CheckRebuildCache();
            var group = GetCachedGroupInfo(pos);
            if (group.ContentU > pos) {
                return group.VisibleIndex;
            }
            int itemIndex = (int)((pos - group.ContentU + ItemIndent) / (ItemSizeUV.U + ItemIndent));
            itemIndex = Math.Min(CalcItemRowCount(Owner.GetGroupChildrenCount(group.VisibleIndex)) - 1, itemIndex);
            return group.VisibleIndex + 1 + itemIndex * AvailableVCount;
        }

        /// <summary>
        /// Rebuilds header positions only when stale and only for grouped data, starting at the
        /// padding's top; each step hands a header to CacheGroup, which returns the offset and the
        /// index that follow the group's whole subtree.
        /// </summary>
        void CheckRebuildCache() {
            if (cacheReady || !Owner.GetHasGroups())
                return;
            cachedPosition.Clear();
            double current = Owner.Padding.Top;
            var itemsCount = ItemsCount;
            for (int i = 0; i < itemsCount;) {
                if (Owner.GetIsGroupItem(i)) {
                    (current, i) = CacheGroup(current, i);
                }
            }
            cacheReady = true;
        }

        (double, int ) CacheGroup(double current, int visibleIndex) {
            // Records this header at the given offset and advances past it; expanded groups of
            // plain items add their rows, while groups of subgroups recurse, so entries end up in
            // visible-index order with rising U, as both binary searches need. A collapsed or
            // empty group advances by one index only.
            bool expanded = Owner.GetIsGroupExpanded(visibleIndex);
            int itemsCount = Owner.GetGroupChildrenCount(visibleIndex);
            int resultIndex = visibleIndex + 1;
            WrapGroupPositionInfo positionInfo = new WrapGroupPositionInfo() {
                U = current, VisibleIndex = visibleIndex, SizeU = 0
            };
            cachedPosition.Add(positionInfo);
            current += GroupSizeUV.U;
            positionInfo.SizeU += GroupSizeUV.U;
            positionInfo.ContentU = current;
            if (expanded && itemsCount > 0) {
                int childIndex = visibleIndex + 1;
                if (!Owner.GetIsGroupItem(childIndex)) {
                    int itemRowsCount = CalcItemRowCount(itemsCount);
                    // Rows plus a gap before each row and one after the last: 6 items at 4 per
                    // line, U 50 and gap 10 give 2 rows, 2*50+3*10 = 130, so with a 22 header the
                    // entry's SizeU is 152.
                    var itemRowHeight = ItemSizeUV.U * itemRowsCount + (itemRowsCount + 1) * ItemIndent;
                    positionInfo.SizeU += itemRowHeight;
                    current += itemRowHeight;
                    resultIndex = childIndex + itemsCount;
                }
                else {
                    resultIndex = childIndex;
                    while (resultIndex < childIndex + itemsCount) {
                        (current, resultIndex) = CacheGroup(current, resultIndex);
                    }
                }
            }
            return (current, resultIndex);
        }

        /// <summary>
        /// Ceiling division of a group's item count by items per line.
        /// </summary>
        int CalcItemRowCount(int itemsCount) {
            return (itemsCount / AvailableVCount) + ((itemsCount % AvailableVCount) > 0 ? 1 : 0);
        }
        /// <summary>
        /// Zero-based line of a child within its group.
        /// </summary>
        int CalcItemRowIndex(int childIndex) {
            return childIndex / AvailableVCount;
        }

        /// <summary>
        /// Line length is item U plus the gap. Example: offset 125, no padding, gap 10, item U 50
        /// gives (125+10)/60 = 2, so with 4 per line the top index is 8.
        /// </summary>
        int CalcSimpleItemIndexByPosition(double pos) {
            pos -= Owner.Padding.Top;
            return (int)((pos + ItemIndent) / (ItemSizeUV.U + ItemIndent)) * AvailableVCount;
        }

        /// <summary>
        /// The caller reads only U and V: the item's line start, with V moved to the viewport's V
        /// edge so each line begins there.
        /// </summary>
        protected internal virtual RectUV CalcTopLeftPosition(int itemVisibleIndex) {
            var rect = CalculateItemBoundsByVisibleIndex(itemVisibleIndex);
            rect = new RectUV(rect.U, ViewportUVBounds.V, rect.U, rect.V);
            return rect;
        }
    
        protected internal virtual RectUV CalculateItemBoundsByVisibleIndex(int itemVisibleIndex) {
            bool isGroup = Owner.GetIsGroupItem(itemVisibleIndex);
            if (isGroup) {
                return new RectUV(GetCachedGroupPosition(itemVisibleIndex), 0,  GroupSizeUV);
            }
            var group = new RectUV(RootUVBounds.U, RootUVBounds.V, 0, 0);
            int parentIndex = Owner.GetParentIndex(itemVisibleIndex);
            if (parentIndex != -1) {
                group = CalculateItemBoundsByVisibleIndex(parentIndex);
            }
            int childIndex = itemVisibleIndex - (parentIndex + 1);
            int lineIndex = AvailableVCount == 0 ? 0 : (childIndex) / AvailableVCount;
            int visibleIndexY = childIndex - lineIndex * AvailableVCount;

            // Items of a group start one indent after its header, as the layout places them.
            double headerIndent = parentIndex != -1 ? ItemIndent : 0;
            return new RectUV(group.EndU + headerIndent + lineIndex * ItemSizeUV.U + lineIndex * ItemIndent, 
                group.V + visibleIndexY * ItemSizeUV.V + visibleIndexY * ItemIndent, ItemSizeUV);
        }

        /// <summary>
        /// Binary search of the cache by visible index; when two candidates remain it returns the
        /// lower on an exact match, else the upper. Needs a non-empty cache.
        /// </summary>
        int GetCachedGroupPositionIndex(int visibleIndex) {
            int low = 0;
            int high = cachedPosition.Count - 1;
            while(low != high) {
                int middle = (low + high) / 2;
                if(high - low == 1) {
                    return cachedPosition[low].VisibleIndex == visibleIndex ? low : high;
                }
                var item = cachedPosition[middle];
                if(item.VisibleIndex == visibleIndex) {
                    return middle;
                }
                if(item.VisibleIndex > visibleIndex) { 
                    high = middle;
                }
                else {
                    low = middle;
                }
            }
            return low;
        }

        /// <summary>
        /// Start of the header at the given visible index along U.
        /// </summary>
        double GetCachedGroupPosition(int visibleIndex) {
            return cachedPosition[GetCachedGroupPositionIndex(visibleIndex)].U;
        }

        /// <summary>
        /// Binary search by offset: an entry whose span holds the offset wins; with two candidates
        /// left it takes the upper one if it starts at or before the offset, which resolves offsets
        /// in nested content to the last header starting before them.
        /// </summary>
        WrapGroupPositionInfo GetCachedGroupInfo(double pos) {
            int low = 0;
            int high = cachedPosition.Count - 1;
            
            while (low != high) {
                int middle = (low + high) / 2;
                if (high - low == 1) {
                    return cachedPosition[high].U > pos ? cachedPosition[low]: cachedPosition[high];
                }
                    
                var item = cachedPosition[middle];
                if (item.U <= pos && item.EndU > pos) {
                    return cachedPosition[middle];
                }
                if (item.U > pos) { 
                    high = middle;
                }
                else {
                    low = middle;
                }
            }
            return cachedPosition[low];
        }

        internal Dictionary<object, Stack<Control>> VisualPool {
            get {
                return visualPool;
            }
        }

        /// <summary>
        /// Offset along U taken from the scroll viewer; 0 when none is attached.
        /// </summary>
        public double ScrollPosition { 
            get {
                if(scrollViewer == null) {
                    return 0;
                }
                return Orientation != Orientation.Vertical ? scrollViewer.Offset.X : scrollViewer.Offset.Y; 
            } 
        }

        /// <summary>
        /// Entries currently laid out, in visible-index order.
        /// </summary>
        List<WrapItemInfo> _visibleItems = new List<WrapItemInfo>();
        /// <summary>
        /// Entries moved out of view during the current pass; GetFromPool drains them and
        /// RemoveOldGenerationItems releases and clears what is left.
        /// </summary>
        List<WrapItemInfo> cachedItems = new List<WrapItemInfo>();
        List<WrapItemInfo> cachedGroups = new List<WrapItemInfo>();
        List<WrapGroupPositionInfo> cachedPosition = new List<WrapGroupPositionInfo>();
        bool cacheReady = false;
        protected internal List<WrapItemInfo> VisibleItems {
            get {
                return _visibleItems;
            }
        }

        /// <summary>
        /// Counts containers across all pool stacks.
        /// </summary>
        public int GetItemsInPoolCount() {
            int count = 0;
            foreach (var stack in VisualPool.Values) {
                count += stack.Count;
            }
            return count;
        }

        /// <summary>
        /// Moves focus to the next index in sequence, crossing lines and groups; without a valid
        /// focus, focus goes to index 0. The new column becomes the anchor for later up and down
        /// moves.
        /// </summary>
        public void NavigateRight() {
            if (ItemsCount == 0 || FocusedItemIndex == ItemsCount - 1)
                return;
            if (!Owner.HasValidFocusedItem()) {
                FocusedItemIndex = 0;
                return;
            }
            FocusedItemIndex++;
            NavigateAnchorColumn = CalcItemColumn(FocusedItem!, FocusedItemIndex);
        }

        public void NavigateLeft() {
            if (ItemsCount == 0 || FocusedItemIndex == 0)
                return;
            if (!Owner.HasValidFocusedItem()) {
                FocusedItemIndex = 0;
                return;
            }
            FocusedItemIndex--;
            NavigateAnchorColumn = CalcItemColumn(FocusedItem!, FocusedItemIndex);
        }

        bool forceClear = false;
        protected internal int ItemsCount => Owner.ItemsCount;
        /// <summary>
        /// Column that up and down moves aim for; only sideways moves or the first vertical move
        /// set it, so passing through a short line keeps the original column.
        /// </summary>
        protected int NavigateAnchorColumn { get; private set; } = -1;



        /// <summary>
        /// Without groups, moves a whole line forward and stays put when no item lies below; with
        /// groups, headers, items and line ends are handled below.
        /// </summary>
        public void NavigateDown() {
            if (ItemsCount == 0)
                return;
            if (!Owner.HasValidFocusedItem()) {
                FocusedItemIndex = 0;
                return;
            }
            if (NavigateAnchorColumn == -1) {
                NavigateAnchorColumn = CalcItemColumn(FocusedItem!, FocusedItemIndex);
            }

            if (!Owner.GetHasGroups()) {
                if ( FocusedItemIndex + AvailableVCount >= ItemsCount )
                    return;
                FocusedItemIndex += AvailableVCount;
                return;
            }

            int childCount = 0;
            int currentLineOffset = 0;

            // A collapsed header moves to the next entry; an expanded one moves into its first
            // line at the anchor column, capped at its last child.
            if (Owner.GetIsGroupItem(FocusedItemIndex)) {
                if (!Owner.GetIsGroupExpanded(FocusedItemIndex)) {
                    if (FocusedItemIndex + 1 >= ItemsCount)
                        return;
                    FocusedItemIndex++; 
                    return;
                }
                childCount = Owner.GetGroupChildrenCount(FocusedItemIndex);
                currentLineOffset = FocusedItemIndex + 1;
                int childIndex = Math.Min(NavigateAnchorColumn, childCount - 1);
                FocusedItemIndex = currentLineOffset + childIndex;
                return;
            }
            // On an item's last line, focus jumps to the entry right after the group's children;
            // otherwise it moves to the anchor column on the next line.
            int parentIndex = Owner.GetParentIndex(FocusedItemIndex);
            childCount = Owner.GetGroupChildrenCount(parentIndex);
            currentLineOffset = parentIndex + 1;
            int visChildIndex = FocusedItemIndex - currentLineOffset;
            int currentLine = CalcItemRowIndex(visChildIndex);
            int itemRowCount = CalcItemRowCount(childCount);
            if (currentLine == itemRowCount - 1) {
                if (currentLineOffset + childCount >= ItemsCount)
                    return;
                FocusedItemIndex = currentLineOffset + childCount;
                return;
            }
            int newChildIndex = (currentLine + 1) * AvailableVCount + NavigateAnchorColumn;
            if (newChildIndex >= childCount - 1) {
                newChildIndex = childCount - 1;
            }
            FocusedItemIndex = currentLineOffset + newChildIndex;
        }

        /// <summary>
        /// Mirror of NavigateDown: lines move back by the line width, the first line of a group
        /// goes up to its header, and headers step back or enter the previous group's last line.
        /// </summary>
        public void NavigateUp() {
            if (ItemsCount == 0 || FocusedItemIndex == 0)
                return;

            if(!Owner.HasValidFocusedItem()) {
                FocusedItemIndex = 0;
                return;
            }
            if (NavigateAnchorColumn == -1) {
                NavigateAnchorColumn = CalcItemColumn(FocusedItem!, FocusedItemIndex);
            }

            if (!Owner.GetHasGroups()) {
                if (FocusedItemIndex - AvailableVCount < 0)
                    return;
                FocusedItemIndex -= AvailableVCount;
                return;
            }

            int childCount = 0;
            int currentLineOffset = 0;

            if (Owner.GetIsGroupItem(FocusedItemIndex)) {
                int prevItem = FocusedItemIndex - 1;
                // Unless the previous entry is an expanded header other than this header's parent,
                // up just steps back one entry.
                if(!Owner.GetIsGroupExpanded(prevItem) || Owner.GetParentIndex(FocusedItemIndex) == prevItem) {
                    FocusedItemIndex--;
                    return;
                }
                // Last line of the previous entry's group at the anchor column, clamped to its last
                // child.
                childCount = Owner.GetGroupChildrenCount(prevItem);
                currentLineOffset = prevItem + 1;
                int lastLineIndex = CalcItemRowCount(childCount) - 1;
                int newIndex = lastLineIndex * AvailableVCount + NavigateAnchorColumn;
                if (newIndex >= childCount) {
                    newIndex = childCount - 1;
                }
                FocusedItemIndex = currentLineOffset + newIndex;
            }
            else {
                // Lines before the last are always full, so the target on the previous line needs
                // no cap.
                int parentIndex = Owner.GetParentIndex(FocusedItemIndex);
                currentLineOffset = parentIndex + 1;
                int visChildIndex = FocusedItemIndex - currentLineOffset;
                int currentLine = CalcItemRowIndex(visChildIndex);
                if (currentLine == 0) {
                    FocusedItemIndex = parentIndex;
                    return;
                }
                int newChildIndex = (currentLine-1) * AvailableVCount + NavigateAnchorColumn;
                FocusedItemIndex = currentLineOffset + newChildIndex;
            }
        }

        /// <summary>
        /// Column of an entry within its line: headers and items without a parent count as column
        /// 0, grouped items are counted from their parent's first child.
        /// </summary>
        int CalcItemColumn(object item, int visibleIndex) {
            if(Owner.GetHasGroups()) {
                if(Owner.GetIsGroupItem(visibleIndex))
                    return 0;
                var parentIndex = Owner.GetParentIndex(visibleIndex);
                if(parentIndex == -1)
                    return 0;
                int currentLineOffset = parentIndex + 1;
                return (visibleIndex - currentLineOffset) % AvailableVCount;
            }
            return visibleIndex % AvailableVCount;
        }

        /// <summary>
        /// Class changes on containers are applied by rebuilding every container on the next
        /// measure.
        /// </summary>
        public void InvalidateGroupClasses() {
            InvalidateLayout();
            InvalidateMeasure();
        }
        public void InvalidateItemClasses() {
            InvalidateLayout();
            InvalidateMeasure();
        }
        /// <summary>
        /// Runs the action on the container of a visible entry; entries out of view are skipped.
        /// </summary>
        public void UpdateContainer(int itemIndex, Action<object> action) {
            var info = GetVisibleItem(itemIndex);
            if (info != null) {
                action(info.Container!);
            }
        }

        WrapItemInfo? GetVisibleItem(int itemIndex) {
            return VisibleItems.FirstOrDefault(w => w.VisibleIndex == itemIndex);
        }

        /// <summary>
        /// Ceiling division by items per line.
        /// </summary>
        public int GetRowCount(int itemsCount) {
            return (itemsCount % AvailableVCount > 0 ? 1 : 0) + (itemsCount / AvailableVCount);
        }

        protected ListViewScrollViewer? ListViewScrollViewer => scrollViewer as ListViewScrollViewer;

        /// <summary>
        /// Natural size for auto-sizing owners: columns from the item count capped by
        /// MaxColumnCount, rows capped by MaxRowCount, with gaps and padding added. Example: 10
        /// items, max 4 columns and 2 rows, 100x50 items, gap 10 give 430x110; 10 &gt; 8 visible
        /// cells, so the vertical scrollbar width is added.
        /// </summary>
        public Size CalcBestSize() {
            if (!Owner.IsAutoHeight && !Owner.IsAutoWidth)
                return Bounds.Size;
            if (IsInvalidSizeValue(ItemWidth) || (IsInvalidSizeValue(ItemHeight) && !ViewportBounds.IsEmpty())) {
                UpdateUVSize(ViewportBounds.Size);
            }
            int columnsCount = Owner.IsAutoWidth ? Math.Min(ItemsCount, Owner.MaxColumnCount) : AvailableVCount;
            columnsCount = Math.Max(columnsCount, 1);
            int rowsCount = Math.Min((ItemsCount / columnsCount) + (ItemsCount % columnsCount != 0 ? 1 : 0),
                Owner.MaxRowCount);
            double height = Owner.IsAutoHeight && Owner.MaxRowCount > 0 ? rowsCount * ItemHeight : ViewportBounds.Height;
            var bestSize = new Size(ItemWidth * columnsCount, height);
            bestSize += new Size(ItemIndent * Math.Max(0, columnsCount - 1), ItemIndent * Math.Max(0, rowsCount - 1));
            bestSize += new Size(Owner.Padding.Width(), Owner.Padding.Height());
            if (ItemsCount > columnsCount * rowsCount && scrollViewer.VerticalScrollBarVisibility != ScrollBarVisibility.Hidden && ListViewScrollViewer?.VerticalScrollBar != null)
                bestSize += new Size(ListViewScrollViewer.VerticalScrollBar.DesiredSize.Width, 0);

            return bestSize;
        }

        /// <summary>
        /// Drops the sample containers so the next best-size measurement creates them again, then
        /// lets the owner reapply its parameters.
        /// </summary>
        internal void InvalidateSizes() {
            ItemBestSizeContainer = null;
            GroupBestSizeContainer = null;
            Owner.UpdateParameters(this);
        }
    }
}
