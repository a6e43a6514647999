/*
 * Maps between refined values of a polar chart and screen points. The argument is an angle counted
 * from startAngle in the sweep direction. The value is a distance from center, converted through
 * the Y axis mapping. The viewport is the square that bounds the circle.
 */
using Avalonia;
using Avalonia.Media;


namespace Zenlavo.AvaloniaUI.Charts.Native {
	public partial class PolarDrawingAreaMapping : IDrawingAreaMapping {
		readonly AxisMapping axisYMapping;
		readonly double radius;
		readonly double startAngle;
		readonly Point center;
		readonly Rect viewport;
		readonly SweepDirection sweepDirection;

		/// <summary>
		/// Only the radius decides validity, since the viewport is derived from it.
		/// </summary>
		public bool IsValid { get { return radius > 0; } }
		public double Radius { get { return radius; } }
		public double StartAngle { get { return startAngle; } }
		public Point Center { get { return center; } }
		public Rect Viewport { get { return viewport; } }
		public SweepDirection SweepDirection { get { return sweepDirection; } }

		public AxisMapping AxisYMapping { get { return axisYMapping; } }

		public PolarDrawingAreaMapping(AxisMapping axisYMapping, Point center, double radius, double startAngle, SweepDirection sweepDirection) {
			this.axisYMapping = axisYMapping;
			this.center = center;
			this.radius = radius;
			this.startAngle = startAngle;
			this.sweepDirection = sweepDirection;
			// For example, center (100,100) with radius 50 gives the rectangle (50,50,100,100).
			this.viewport = new Rect(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
		}

		/// <summary>
		/// Clockwise adds the start angle: argument 30 with start 90 gives 120. Otherwise the angle
		/// is mirrored, giving 360 - 30 - 90 = 240. The result is not normalized.
		/// </summary>
		public double GetAngleDegree(double argument) {
			return sweepDirection == SweepDirection.Clockwise ? argument + startAngle : 360 - argument - startAngle;
		}

		public bool Contains(Point screenPosition) {
			return GeometricUtils.ToVector(screenPosition, center).Length <= radius;
		}

		/// <summary>
		/// Only y is converted from internal to refined form; x passes through unchanged as the
		/// angle.
		/// </summary>
		public Point InternalToScreen(double x, double y) {
			return RefinedToScreen(x, axisYMapping.ScaleOptions.InternalToRefined(y, false), false);
		}

		/// <summary>
		/// Reverses the angle rule of GetAngleDegree: the direction from center, in degrees, is
		/// negated for counter-clockwise, has the start angle removed and is normalized. A point
		/// exactly at center has no direction, so its argument is 0. The distance from center goes
		/// through the Y axis mapping as a screen value.
		/// </summary>
		public Point ScreenToRefined(Point position, bool round) {
			var vector = GeometricUtils.ToVector(position, center);
			var len = vector.Length;
			double a = 0;
			if(len != 0) {
				a = GeometricUtils.ToDegrees(GeometricUtils.Angle(vector));
				a = GeometricUtils.NormalizeAngleDegrees(sweepDirection == SweepDirection.Clockwise ? a - startAngle : -a - startAngle);
			}
			return new Point(a, axisYMapping.ScreenToRefined(len, false));
		}
	}
}
