/*
 * Maps Smith chart values to screen points inside a circle of the given radius. x selects a circle
 * of constant resistance and y an arc of constant reactance, and the screen point is where the two
 * cross.
 */
using System;
using System.Linq;

using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public partial class SmithDrawingAreaMapping : IDrawingAreaMapping {
		readonly double radius;
		readonly Point center;
		readonly Rect viewport;

		public bool IsValid { get { return radius > 0; } }
		public double Radius { get { return radius; } }
		public Point Center { get { return center; } }
		public Rect Viewport { get { return viewport; } }

		public SmithDrawingAreaMapping(Point center, double radius) {
			this.center = center;
			this.radius = radius;
			this.viewport = new Rect(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
		}

		public bool Contains(Point screenPosition) {
			return GeometricUtils.ToVector(screenPosition, center).Length <= radius;
		}

		/// <summary>
		/// x = 0 gives the full radius and x = 1 gives half of it; RefinedToScreen clamps x to 0 or
		/// more before calling this.
		/// </summary>
		public double GetXRadius(double value) {
			return radius / (value + 1);
		}

		/// <summary>
		/// y = 2 gives half the radius; RefinedToScreen handles y = 0 before this is reached.
		/// </summary>
		public double GetYRadius(double value) {
			return Math.Abs(radius / value);
		}

		public Point InternalToScreen(double x, double y) {
			return RefinedToScreen(x, y, false);
		}

		public Point RefinedToScreen(double x, double y, bool round = false) {
			// Negative x is clamped to 0, which gives the outer circle.
			x = Math.Max(x, 0);
			var rx = GetXRadius(x);
			var xcenter = GetXCenter(x);
			// y = 0 gives the left-most point of the x circle and infinite y gives its right-most
			// point, so neither case needs a circle intersection.
			if(y == 0)
				return new Point(xcenter.X - rx, xcenter.Y);
			else if(double.IsInfinity(y))
				return new Point(xcenter.X + rx, xcenter.Y);
			var ry = GetYRadius(y);
			Point ycenter = GetYCenter(y);
			var intersections = GeometricUtils.IntersectCircles(xcenter, rx, ycenter, ry);
			switch(intersections.Count) {
				case 1:
					return intersections.Single();
				case 2:
					// With two crossings, positive y takes the first one returned and negative y
					// the last; with none, the chart center is returned.
					return y > 0 ? intersections.First() : intersections.Last();
				default:
					return center;
			}
		}
	}
}
