using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public partial class SmithDrawingAreaMapping {
		/// <summary>
		/// Centre of the circle of constant X (resistance): on the horizontal diameter, radius * x / (x + 1)
		/// right of the chart centre, so X 0 gives the outer circle.
		/// </summary>
		public Point GetXCenter(double value) {
			return new Point(center.X + radius * value / (value + 1), center.Y);
		}

		/// <summary>
		/// Centre of the circle of constant Y (reactance): above the right end of the horizontal
		/// diameter by radius / y, so positive Y lies in the upper half.
		/// </summary>
		public Point GetYCenter(double value) {
			return new Point(center.X + radius, center.Y - radius / value);
		}

		/// <summary>
		/// The inverse of RefinedToScreen: the screen point as a reflection coefficient g (unit
		/// circle, Y up) gives X + iY = (1 + g) / (1 - g).
		/// </summary>
		public Point ScreenToRefined(Point position, bool round = false) {
			double gr = (position.X - center.X) / radius;
			double gi = (center.Y - position.Y) / radius;
			double denominator = (1 - gr) * (1 - gr) + gi * gi;
			return new Point((1 - gr * gr - gi * gi) / denominator, 2 * gi / denominator);
		}
	}
}
