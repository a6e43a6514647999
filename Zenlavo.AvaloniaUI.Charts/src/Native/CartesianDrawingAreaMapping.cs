/*
 * Base for mappings that convert between chart values and screen points inside a rectangular
 * viewport, with one axis mapping for each direction. The static Create picks the rotated variant
 * or the regular one. The rotated variant swaps which axis drives screen X and which drives screen
 * Y, and the subclasses supply the actual conversions.
 */
using System;

using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public abstract class CartesianDrawingAreaMapping : IDrawingAreaMapping {
		readonly Rect viewport;
		readonly AxisMapping axisXMapping;
		readonly AxisMapping axisYMapping;

		/// <summary>
		/// A viewport with zero or negative width or height counts as invalid.
		/// </summary>
		public bool IsValid { get { return viewport.Width > 0 && viewport.Height > 0; } }

		public Rect Viewport { get { return viewport; } }
		public AxisMapping AxisXMapping { get { return axisXMapping; } }
		public AxisMapping AxisYMapping { get { return axisYMapping; } }

		public static CartesianDrawingAreaMapping Create(AxisMapping axisXMapping, AxisMapping axisYMapping, Rect viewport, bool rotated) {
			return rotated ? new RotatedCartesianDrawingAreaMapping(axisXMapping, axisYMapping, viewport) :
				new RegularCartesianDrawingAreaMapping(axisXMapping, axisYMapping, viewport);
		}

		protected CartesianDrawingAreaMapping(AxisMapping axisXMapping, AxisMapping axisYMapping, Rect viewport) {
			this.axisXMapping = axisXMapping;
			this.axisYMapping = axisYMapping;
			this.viewport = viewport;
		}
		public abstract Point InternalToScreen(double x, double y);
		public abstract Point RefinedToScreen(double x, double y, bool round);
		public abstract Point ScreenToRefined(Point position, bool round);
		public abstract double GetScreenAxisXWidth(double value);
		/// <summary>
		/// Hit testing checks only the viewport rectangle, whichever variant is in use.
		/// </summary>
		public bool Contains(Point position) {
			return Viewport.Contains(position);
		}
	}
}
