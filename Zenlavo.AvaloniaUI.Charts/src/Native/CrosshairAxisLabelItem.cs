/*
 * Border label for a crosshair on an axis; besides the text and colors held by the base label, it
 * keeps the axis and the value in both internal and refined form.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

using AvaloniaColor = global::Avalonia.Media.Color;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class CrosshairAxisLabelItem : HorizontalBorderLabelItem {
		public double InternalValue { get; }
		public double RefinedValue { get; }
		public Axis Axis { get; }
		public CrosshairAxisLabelItem(Axis axis, double internalValue, double refinedValue, string text, AvaloniaColor foreColor, AvaloniaColor backColor)
			: base(text, foreColor, backColor) {
			InternalValue = internalValue;
			RefinedValue = refinedValue;
			Axis = axis;
		}
	}
}
