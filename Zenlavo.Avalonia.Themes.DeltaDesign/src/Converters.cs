/*
 * Three one-way value converters for theme bindings: two turn a popup's size grip location into a
 * horizontal or vertical alignment, and one turns a tree row's indent count into a width. None of
 * them reads the target type, parameter or culture, and converting back always throws
 * NotSupportedException.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Internal;

namespace Zenlavo.AvaloniaUI.Themes.DeltaDesign
{
    /// <summary>Where a popup size grip sits across: left, right or centre.</summary>
    public class SizeGripLocationToHorizontalAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Only the left locations give Left and BottomCenter gives Center; every other value,
        /// including null or a value of another type, falls through to Right, so TopRight and
        /// BottomRight both give Right.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            PopupContainerSizeGripLocation.BottomLeft or PopupContainerSizeGripLocation.TopLeft => HorizontalAlignment.Left,
            PopupContainerSizeGripLocation.BottomCenter => HorizontalAlignment.Center,
            _ => HorizontalAlignment.Right,
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Where a popup size grip sits down: top or bottom.</summary>
    public class SizeGripLocationToVerticalAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Only the two top locations give Top; any other value, null included, gives Bottom.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            PopupContainerSizeGripLocation.TopLeft or PopupContainerSizeGripLocation.TopRight => VerticalAlignment.Top,
            _ => VerticalAlignment.Bottom,
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A tree row's indent count to the width of its indent (16 per level).</summary>
    public class IndentToWidthConverter : IValueConverter
    {
        /// <summary>
        /// Negative counts clamp to zero and non-int values give 0, so the width is never negative;
        /// a count of 3 gives 3 × 16 = 48.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is int count ? Math.Max(0, count) * 16d : 0d;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

}
