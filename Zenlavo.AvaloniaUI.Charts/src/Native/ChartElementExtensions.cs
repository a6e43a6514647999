/*
 * Provides geometry helpers that place, trim and shift rectangles against one edge of a chart
 * area, where the edge is chosen by a ChartElementPosition value. Left and Right count as vertical
 * edges, so their sizes are widths and their containment checks compare vertical extents, and Top
 * and Bottom work the other way round. Every switch throws ArgumentOutOfRangeException for a value
 * outside the four edges.
 */
using System;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public static class ChartElementExtensions
    {
        public static ChartElementPosition Invert(this ChartElementPosition position)
        {
            return position switch
            {
                ChartElementPosition.Left => ChartElementPosition.Right,
                ChartElementPosition.Right => ChartElementPosition.Left,
                ChartElementPosition.Top => ChartElementPosition.Bottom,
                ChartElementPosition.Bottom => ChartElementPosition.Top,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        public static bool IsVertical(this ChartElementPosition position)
        {
            return position switch
            {
                ChartElementPosition.Left => true,
                ChartElementPosition.Right => true,
                ChartElementPosition.Top => false,
                ChartElementPosition.Bottom => false,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Picks the extent measured away from the edge, which is the width for the side edges and
        /// the height for top and bottom.
        /// </summary>
        public static double SelectSize(this ChartElementPosition position, Size size)
        {
            return position switch
            {
                ChartElementPosition.Left => size.Width,
                ChartElementPosition.Right => size.Width,
                ChartElementPosition.Top => size.Height,
                ChartElementPosition.Bottom => size.Height,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Puts the whole size on the thickness side that matches the edge and zero on the other
        /// three.
        /// </summary>
        public static Thickness ToThickness(this ChartElementPosition position, double size)
        {
            return position switch
            {
                ChartElementPosition.Left => new Thickness(size, 0, 0, 0),
                ChartElementPosition.Right => new Thickness(0, 0, size, 0),
                ChartElementPosition.Top => new Thickness(0, size, 0, 0),
                ChartElementPosition.Bottom => new Thickness(0, 0, 0, size),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        public static Rect Decrease(this ChartElementPosition position, Rect rect, double size)
        {
            // Trims only that edge. For example, a Left decrease of 20 on a rect at x 0 with width
            // 100 gives x 20 with width 80.
            return rect.Deflate(position.ToThickness(size));
        }

        public static Rect Decrease(this ChartElementPosition position, Rect rect, Size size)
        {
            return position.Decrease(rect, position.SelectSize(size));
        }

        /// <summary>
        /// Anchor is measured from the viewport's top for the side edges and from its left for top
        /// and bottom, and offset shifts only Left and Right placements. Example: a 20×10 size on
        /// the Right of a viewport spanning x 0 to 100, with anchor 5, lands at x 80, y 5.
        /// </summary>
        public static Rect Arrange(this ChartElementPosition position, Rect viewport, Size size, double anchor, double offset = 0)
        {
            return position switch
            {
                ChartElementPosition.Left => new Rect(viewport.Left + offset, viewport.Top + anchor, size.Width, size.Height),
                ChartElementPosition.Right => new Rect(viewport.Right + offset - size.Width, viewport.Top + anchor, size.Width, size.Height),
                ChartElementPosition.Top => new Rect(viewport.Left + anchor, viewport.Top, size.Width, size.Height),
                ChartElementPosition.Bottom => new Rect(viewport.Left + anchor, viewport.Bottom - size.Height, size.Width, size.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Anchor is an absolute coordinate here, not relative to the bounds. For bounds from x 10
        /// to 50 and a width of 30, Left gives max(10, 20) = 20 and Right gives min(10, 20) = 10. A
        /// width of 60 gives 10 and −10.
        /// </summary>
        public static Rect ArrangeInside(this ChartElementPosition position, Rect bounds, Size size, double anchor)
        {
            return position switch
            {
                ChartElementPosition.Left => new Rect(Math.Max(bounds.Left, bounds.Right - size.Width), anchor, size.Width, size.Height),
                ChartElementPosition.Right => new Rect(Math.Min(bounds.Left, bounds.Right - size.Width), anchor, size.Width, size.Height),
                ChartElementPosition.Top => new Rect(anchor, Math.Max(bounds.Top, bounds.Bottom - size.Height), size.Width, size.Height),
                ChartElementPosition.Bottom => new Rect(anchor, Math.Min(bounds.Top, bounds.Bottom - size.Height), size.Width, size.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Places the element against the opposite side of the bounds: a Left element ends at
        /// bounds.Right and a Right element starts at bounds.Left, and Top and Bottom work the same
        /// way vertically.
        /// </summary>
        public static Rect ArrangeInsideBounds(this ChartElementPosition position, Rect viewport, Rect bounds, Size size, double anchor)
        {
            return position switch
            {
                ChartElementPosition.Left => new Rect(bounds.Right - size.Width, viewport.Top + anchor, size.Width, size.Height),
                ChartElementPosition.Right => new Rect(bounds.Left, viewport.Top + anchor, size.Width, size.Height),
                ChartElementPosition.Top => new Rect(viewport.Left + anchor, bounds.Bottom - size.Height, size.Width, size.Height),
                ChartElementPosition.Bottom => new Rect(viewport.Left + anchor, bounds.Top, size.Width, size.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Removes the size of `to` from the matching side of `from`. For `from` at x 0 with width
        /// 100 and `to` with width 30, Left keeps x 0 with width 70, while Right gives x 30 with
        /// width 70.
        /// </summary>
        public static Rect Difference(this ChartElementPosition position, Rect from, Rect to)
        {
            return position switch
            {
                ChartElementPosition.Left => new Rect(from.Left, from.Top, from.Width - to.Width, from.Height),
                ChartElementPosition.Right => new Rect(from.Left + to.Width, from.Top, from.Width - to.Width, from.Height),
                ChartElementPosition.Top => new Rect(from.Left, from.Top, from.Width, from.Height - to.Height),
                ChartElementPosition.Bottom => new Rect(from.Left, from.Top + to.Height, from.Width, from.Height - to.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }

        /// <summary>
        /// Checks only the direction along the edge, so for side edges the horizontal extents are
        /// ignored.
        /// </summary>
        public static bool Contains(this ChartElementPosition position, Rect from, Rect to)
        {
            return position.IsVertical()
                ? from.Top <= to.Top && from.Bottom >= to.Bottom
                : from.Left <= to.Left && from.Right >= to.Right;
        }

        /// <summary>
        /// Moves the rectangle inward by that edge's thickness component: right for Left, left for
        /// Right, down for Top and up for Bottom.
        /// </summary>
        public static Rect Offset(this ChartElementPosition position, Rect from, Thickness offset)
        {
            return position switch
            {
                ChartElementPosition.Left => new Rect(from.Left + offset.Left, from.Top, from.Width, from.Height),
                ChartElementPosition.Right => new Rect(from.Left - offset.Right, from.Top, from.Width, from.Height),
                ChartElementPosition.Top => new Rect(from.Left, from.Top + offset.Top, from.Width, from.Height),
                ChartElementPosition.Bottom => new Rect(from.Left, from.Top - offset.Bottom, from.Width, from.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
        }
    }
}
