/*
 * Unrotated Cartesian mapping: the X axis drives screen X and the Y axis drives screen Y, each
 * converted independently.
 */
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class RegularCartesianDrawingAreaMapping : CartesianDrawingAreaMapping {
		public RegularCartesianDrawingAreaMapping(AxisMapping axisXMapping, AxisMapping axisYMapping, Rect viewport)
			: base(axisXMapping, axisYMapping, viewport) {
		}
		public override Point InternalToScreen(double x, double y) {
			return new Point(AxisXMapping.InternalToScreen(x), AxisYMapping.InternalToScreen(y));
		}
		public override Point RefinedToScreen(double x, double y, bool round) {
			return new Point(AxisXMapping.RefinedToScreen(x, round), AxisYMapping.RefinedToScreen(y, round));
		}
		public override Point ScreenToRefined(Point position, bool round) {
			return new Point(AxisXMapping.ScreenToRefined(position.X, round), AxisYMapping.ScreenToRefined(position.Y, round));
		}
		/// <summary>
		/// Width is measured as the screen distance from internal 0, so it does not depend on where
		/// zero sits in the viewport. For example, if 0 maps to 40 and 5 maps to 90, the width is
		/// 50. The result is negative when screen X falls as the value grows.
		/// </summary>
		public override double GetScreenAxisXWidth(double value) {
			return InternalToScreen(value, 0).X - InternalToScreen(0, 0).X;
		}
	}
}
