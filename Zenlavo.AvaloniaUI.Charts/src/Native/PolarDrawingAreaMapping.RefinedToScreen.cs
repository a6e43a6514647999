using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public partial class PolarDrawingAreaMapping {
		/// <summary>
		/// The inverse of ScreenToRefined: the argument becomes the angle (start angle and sweep
		/// applied) and the value the distance from the centre along the radial axis.
		/// </summary>
		public Point RefinedToScreen(double x, double y, bool round) {
			var angle = GeometricUtils.ToRadians(GetAngleDegree(x));
			var length = axisYMapping.RefinedToScreen(y, round);
			return new Point(center.X + length * Math.Cos(angle), center.Y + length * Math.Sin(angle));
		}
	}
}
