/*
 * Supporting types for the wrap layout, expressed in U (along the scroll axis) and V (across a
 * line) so one algorithm serves both orientations. WrapLayoutInfo is a cursor that
 * UpdateVisibleItems moves item by item: it opens new lines and reports when it has passed the
 * viewport end. WrapItemInfo carries each realized item's data, bounds, container and generation
 * stamp between passes. SizeUV and RectUV swap axes for Vertical orientation, and
 * WrapGroupPositionInfo holds one cached group extent.
 */
using Avalonia.Controls;
using Avalonia;
using Avalonia.Layout;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public partial class VirtualizingWrapPanel
    {
        internal class WrapLayoutInfo
        {
            public Size AvailableSize { get; set; }
            public RectUV ViewportBounds { get; set; }
            public SizeUV TopLeft { get; set; }
            public SizeUV Current { get; set; }
            public double RowSizeU { get; set; }
            public int ItemsInRow { get; set; }
            public List<WrapItemInfo> Items { get; set; }
            /// <summary>
            /// True once the cursor's line start reaches the viewport end; checked before more
            /// items are placed.
            /// </summary>
            public bool StopGeneration { get => Current.U >= ViewportBounds.EndU; }
            public double ItemIndent { get; set; }
            public void StartNewLine(WrapItemInfo nextInfo) {
                // Moves U past the finished line's depth plus the indent and returns V to the line
                // start.
                Current = new SizeUV(Current.U + RowSizeU + GetIndent(nextInfo), TopLeft.V);
                RowSizeU = 0;
                ItemsInRow = 0;
            }

            private double GetIndent(WrapItemInfo next) {
                var prev = Items?.Count > 0 ? Items[Items.Count - 1] : null;
                // Two group headers in a row get no gap between them.
                if(prev != null && prev.IsGroupItem && next.IsGroupItem)
                    return 0;
                return ItemIndent;
            }

            public void AddItemInDirectionU(WrapItemInfo item, SizeUV size)
            {
                item.Bounds = new RectUV(Current.U, Current.V, size.U, size.V);
                Items?.Add(item);
                // The cursor does not move here; the StartNewLine that ShouldStartNewLine forces
                // next moves it past this entry.
                RowSizeU = size.U;
            }
            public bool ShouldStartNewLine(WrapItemInfo nextItem)
            {
                if(Items == null || Items.Count == 0) return false;
                var prevItem = Items[Items.Count - 1];
                // A stretched entry on either side forces a line break, so stretched entries
                // always sit alone on their line.
                return nextItem.StretchInVDirection || prevItem.StretchInVDirection;
            }
            public bool CanAddItemInVDirection(SizeUV itemSize)
            {
                // The ItemsInRow check lets the first item of a line be placed even when it is
                // wider than the viewport, so layout always moves forward.
                return Current.V + itemSize.V <= ViewportBounds.EndV || ItemsInRow == 0;
            }
            public void AddItemInDirectionV(WrapItemInfo info, SizeUV size)
            {
                info.Bounds = new RectUV(Current.U, Current.V, size);
                Items?.Add(info);
                ItemsInRow++;
                Current = new SizeUV(Current.U, Current.V + ItemIndent + size.V);
                RowSizeU = Math.Max(RowSizeU, size.U);
            }
        }
        public class WrapItemInfo
        {
            public object DataItem { get; set; }
            public RectUV Bounds { get; set; }
            public int VisibleIndex { get; set; }
            public Control Container { get; set; }
            public bool IsGroupItem { get; set; }
            public int Generation { get; set; }
            public bool StretchInVDirection { get; set; }
        }
        public struct SizeUV
        {
            public double U;
            public double V;
            public SizeUV() { U = 0; V = 0; }
            public SizeUV(double u, double v) { U = u; V = v; }
            /// <summary>
            /// Vertical orientation scrolls along Y, so U takes the height and V the width.
            /// </summary>
            public SizeUV(double width, double height, Orientation o)
            {
                if (o == Orientation.Vertical) { U = height; V = width; }
                else { U = width; V = height; }
            }
        }
        public struct RectUV : IEquatable<RectUV>
        {
            public double U;
            public double V;
            public double SizeU;
            public double SizeV;
            public RectUV(double u, double v, double sizeu, double sizev) { U = u; V = v; SizeU = sizeu; SizeV = sizev; }
            public RectUV(Rect r, Orientation o)
            {
                if (o == Orientation.Vertical)
                {
                    U = r.Y; V = r.X; SizeU = r.Height; SizeV = r.Width;
                }
                else
                {
                    U = r.X; V = r.Y; SizeU = r.Width; SizeV = r.Height;
                }
            }
            public RectUV(double u, double v, SizeUV size) { U = u; V = v; SizeU = size.U; SizeV = size.V; }
            public RectUV() { U = 0; V = 0; SizeU = 0; SizeV = 0; }

            public double EndU { get => U + SizeU; }
            public double EndV { get => V + SizeV; }
            public Rect ToRect(Orientation orientation) {
                // Inverse of the RectUV(Rect, Orientation) mapping.
                if(orientation == Orientation.Vertical) return new Rect(V, U, SizeV, SizeU);
                return new Rect(U, V, SizeU, SizeV);
            }

            public bool Equals(RectUV other)
            {
                return  U == other.U && V == other.V && SizeU == other.SizeU && SizeV == other.SizeV;
            }

            public static bool operator == (RectUV left, RectUV right) => left.Equals(right);
            public static bool operator != (RectUV left, RectUV right) => !(left == right);
            public override string ToString() => $"{U},{V},{SizeU},{SizeV}";
        }
        /// <summary>
        /// ContentU is where the group's children start, right after the header; EndU covers the
        /// header and all content.
        /// </summary>
        public class WrapGroupPositionInfo {
            public int VisibleIndex { get; set; }
            public double U { get; set; }
            public double ContentU { get; set; }
            public double SizeU { get; set; }
            public double EndU { get => U + SizeU; }
        }
    }
}
