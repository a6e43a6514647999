/*
 * Turns a constant line's title position into layout facts: a rotation angle, a rectangle beside a
 * horizontal or vertical line, and near/far and above/below flags. Each method switches over the
 * four enum values and throws ArgumentOutOfRangeException for any other value. Adding a new
 * position therefore means updating every switch here.
 */
using System;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts
{
    static class ConstantLineTitlePositionExtensions
    {
        /// <summary>
        /// Above positions rotate by +90 and below positions by -90, whether they are near or far.
        /// </summary>
        public static double ToVerticalAngle(this ConstantLineTitlePosition position)
        {
            return position switch
            {
                ConstantLineTitlePosition.NearAboveLine => 90,
                ConstantLineTitlePosition.NearBelowLine => -90,
                ConstantLineTitlePosition.FarAboveLine => 90,
                ConstantLineTitlePosition.FarBelowLine => -90,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
            };
        }

        /// <summary>
        /// Places the title by a horizontal line at y = value. Near titles start at the viewport's
        /// left edge plus margin.Left, and far titles end at its right edge minus margin.Right.
        /// Above titles end margin.Bottom over the line, and below titles start margin.Top under
        /// it. Example: with value 100, height 20 and margin 8, NearAboveLine gets top 100 - 8 - 20
        /// = 72.
        /// </summary>
        public static Rect ArrangeHorizontal(this ConstantLineTitlePosition position, Rect viewport, Size size, double value, Thickness margin)
        {
            return position switch
            {
                ConstantLineTitlePosition.NearAboveLine => new Rect(margin.Left + viewport.Left, value - margin.Bottom - size.Height, size.Width, size.Height),
                ConstantLineTitlePosition.NearBelowLine => new Rect(margin.Left + viewport.Left, value + margin.Top, size.Width, size.Height),
                ConstantLineTitlePosition.FarAboveLine => new Rect(viewport.Right - margin.Right - size.Width, value - margin.Bottom - size.Height, size.Width, size.Height),
                ConstantLineTitlePosition.FarBelowLine => new Rect(viewport.Right - margin.Right - size.Width, value + margin.Top, size.Width, size.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
            };
        }

        /// <summary>
        /// Places the title by a vertical line at x = value. Near titles sit at the viewport bottom
        /// and far titles at the top. Above titles go to the right of the line and below titles to
        /// its left. Example: with value 50, width 30 and margin.Right 8, NearBelowLine gets left
        /// 50 - 8 - 30 = 12.
        /// </summary>
        public static Rect ArrangeVertical(this ConstantLineTitlePosition position, Rect viewport, Size size, double value, Thickness margin)
        {
            return position switch
            {
                ConstantLineTitlePosition.NearAboveLine => new Rect(value + margin.Left, viewport.Bottom - margin.Bottom - size.Height, size.Width, size.Height),
                ConstantLineTitlePosition.NearBelowLine => new Rect(value - margin.Right - size.Width, viewport.Bottom - margin.Bottom - size.Height, size.Width, size.Height),
                ConstantLineTitlePosition.FarAboveLine => new Rect(value + margin.Left, viewport.Top + margin.Top, size.Width, size.Height),
                ConstantLineTitlePosition.FarBelowLine => new Rect(value - margin.Right - size.Width, viewport.Top + margin.Top, size.Width, size.Height),
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
            };
        }

        public static bool IsNear(this ConstantLineTitlePosition position)
        {
            return position switch
            {
                ConstantLineTitlePosition.NearAboveLine => true,
                ConstantLineTitlePosition.NearBelowLine => true,
                ConstantLineTitlePosition.FarAboveLine => false,
                ConstantLineTitlePosition.FarBelowLine => false,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
            };
        }

        /// <summary>
        /// Below is true for both below positions, whether near or far.
        /// </summary>
        public static bool IsBelow(this ConstantLineTitlePosition position)
        {
            return position switch
            {
                ConstantLineTitlePosition.NearAboveLine => false,
                ConstantLineTitlePosition.NearBelowLine => true,
                ConstantLineTitlePosition.FarAboveLine => false,
                ConstantLineTitlePosition.FarBelowLine => true,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null),
            };
        }
    }
}
