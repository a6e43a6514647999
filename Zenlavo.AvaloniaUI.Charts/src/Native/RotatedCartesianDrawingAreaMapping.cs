/*
 * Rotated Cartesian mapping: the X axis drives screen Y and the Y axis drives screen X, so each
 * conversion swaps the coordinates.
 */
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class RotatedCartesianDrawingAreaMapping : CartesianDrawingAreaMapping {
		public RotatedCartesianDrawingAreaMapping(AxisMapping axisXMapping, AxisMapping axisYMapping, Rect viewport)
			: base(axisXMapping, axisYMapping, viewport) {
		}
		public override Point InternalToScreen(double x, double y) {
			return new Point(AxisYMapping.InternalToScreen(y), AxisXMapping.InternalToScreen(x));
		}
		public override Point RefinedToScreen(double x, double y, bool round) {
			return new Point(AxisYMapping.RefinedToScreen(y, round), AxisXMapping.RefinedToScreen(x, round));
		}
		public override Point ScreenToRefined(Point position, bool round) {
			// Reads the X value from screen Y and the Y value from screen X, matching the swap in
			// the forward conversions.
			return new Point(AxisXMapping.ScreenToRefined(position.Y, round), AxisYMapping.ScreenToRefined(position.X, round));
		}
		public override double GetScreenAxisXWidth(double value) {
			// Subtracts in the opposite order from the regular mapping, so the width is positive
			// when screen Y falls as X grows; for example, 0 at 300 and 5 at 250 gives 50.
			return InternalToScreen(0, 0).Y - InternalToScreen(value, 0).Y;
		}
	}
}
