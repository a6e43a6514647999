/*
 * Immutable record of one series' crosshair label: the raw value, a double form of it, a color, a
 * label position and a screen point, all set once by the constructor and exposed as read-only
 * properties.
 */
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts
{
    using Zenlavo.AvaloniaUI.Charts.Native;

    public class CrosshairSeriesLabelValue
    {
        readonly object value;
        readonly double refinedValue;
        readonly Color color;
        readonly CrosshairSeriesLabelPosition position;
        readonly Avalonia.Point screenPosition;
        public object Value => value;
        public double RefinedValue => refinedValue;
        public Color Color => color;
        public CrosshairSeriesLabelPosition Position => position;
        public Avalonia.Point ScreenPosition => screenPosition;

        /// <summary>
        /// The refined double comes first and the raw value second, the reverse of the field order,
        /// so positional callers must keep this order.
        /// </summary>
        public CrosshairSeriesLabelValue(double refinedValue, object value, Color color, CrosshairSeriesLabelPosition position, Avalonia.Point screenPosition)
        {
            this.refinedValue = refinedValue;
            this.value = value;
            this.color = color;
            this.position = position;
            this.screenPosition = screenPosition;
        }
    }
}
