using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
	// Encapsulates required thumb position calculation
	// Performs required calculations during the re-templation of the color picker 
	// and when the user drags the thumb.
	internal class ColorPickerThumbHelper {
		internal Thumb? thumb;
		internal Canvas? canvas;
		internal Rect? canvasBounds;
		internal Rect? thumbBounds;
		bool thumbDraging = false;
		double canvasOffsetX = default;
		double canvasOffsetY = default;
		double thumbXPosition = default(double);
		double thumbYPosition = default(double);

		// Function, which stores passed controls internally
		public void SetControls(Thumb? thumb, Canvas? canvas) {
			this.thumb = thumb;
			this.canvas = canvas;
		}

		// Function, which performs the control bounds update.
		// You have to call it if the canvas or thumb size might be changed
		public void UpdateControlsBounds() {
			// Bounds are a snapshot; all positions use these cached values until this is called
			// again.
			canvasBounds = canvas?.Bounds;
			thumbBounds = thumb?.Bounds;
		}

		// Function, which stores internally canvas' offset.
		// The offset affect all visual calculation 
		// Ensures that the thumb does not go beyond the color panel
		public void SetCanvasOffset(double offset) {
			// The same offset is used on both axes.
			canvasOffsetY = canvasOffsetX = offset;
		}

		// Method, which updates the thumb position on the canvas 
		// according to the specified color.
		public void UpdateThumbPosition(HsvColor hsbColor) {
			SetThumbSOffset(hsbColor.S);
			SetThumbBOffset(hsbColor.V);
		}

		// Method, handling the click on the colorpanel
		// performs the required color calculation 
		// and moves the thumb
		public void OnPointerClick(Point position) {
			if(!IsParametersValid()) {
				return;
			}

			// The click point becomes the thumb center, so half the thumb size is subtracted
			// before clamping to the panel.
			Canvas.SetLeft(thumb, GetCoercedLeftPosition(
				position.X - thumbBounds!.Value.Width / 2));
			Canvas.SetTop(thumb, GetCoercedTopPosition(
				position.Y - thumbBounds!.Value.Height / 2));
		}

		// Thumb drag events handlers
		public void OnThumbDragStarted() {
			if(thumb == null) {
				return;
			}
			thumbDraging = true;
			// Canvas.GetLeft is NaN until a position was set; the drag then starts from the offset
			// corner.
			thumbXPosition = double.IsNaN(Canvas.GetLeft(thumb)) ? canvasOffsetX : Canvas.GetLeft(thumb);
			thumbYPosition = double.IsNaN(Canvas.GetTop(thumb)) ? canvasOffsetY : Canvas.GetTop(thumb);
		}
		public void OnThumbDragProcess(Vector delta) {
			if(!thumbDraging || !IsParametersValid()) {
				return;
			}

			// Drag deltas are added to the stored position, not to the last clamped value read
			// from the canvas, so positions stay consistent across one drag.
			thumbXPosition = GetCoercedLeftPosition(thumbXPosition + delta.X);
			thumbYPosition = GetCoercedTopPosition(thumbYPosition + delta.Y);

			Canvas.SetLeft(thumb, thumbXPosition);
			Canvas.SetTop(thumb, thumbYPosition);
		}
		public void OnThumbDragCompleted() {
			thumbDraging = default;
		}

		public double GetColorSValue() {
			if(!IsParametersValid()) {
				return default;
			}

			double x0, xmax, xt;
			// x0 is the thumb center at its leftmost allowed position; the usable track is the
			// canvas width minus that margin on both sides. E.g. canvas 200, thumb 10, offset 5:
			// x0 = 10, xmax = 180, a center at 100 gives S = 0.5.
			x0 = thumbBounds!.Value.Width / 2 + canvasOffsetX;
			xt = GetThumbCenterX() - x0;
			// If the canvas is no wider than 2 * x0, xmax is zero or negative and the result is
			// infinite, NaN or outside 0..1.
			xmax = canvasBounds!.Value.Width - 2 * x0;
			return xt / xmax;
		}
		public double GetColorBValue() {
			if(!IsParametersValid()) {
				return default;
			}

			double y0, ymax, yt;
			y0 = thumbBounds!.Value.Height / 2 + canvasOffsetY;
			yt = GetThumbCenterY() - y0;
			ymax = canvasBounds!.Value.Height - 2 * y0;
			// Brightness grows upward, so the distance from the top is inverted: a center at the
			// top margin gives 1, at the bottom margin 0.
			return (ymax - yt) / ymax;
		}

		private void SetThumbSOffset(double sValue) {
			if(!IsParametersValid()) {
				return;
			}

			double x0, xmax, x;
			x0 = thumbBounds!.Value.Width / 2 + canvasOffsetX;
			xmax = canvasBounds!.Value.Width - 2 * x0;
			// Inverse of GetColorSValue: S = 0 puts the thumb center at x0, S = 1 at x0 + xmax.
			// The thumb's left edge is then half its width back.
			x = sValue * xmax + x0;
			Canvas.SetLeft(thumb, x - thumbBounds.Value.Width / 2);
		}
		private void SetThumbBOffset(double bValue) {
			if(!IsParametersValid()) {
				return;
			}

			double y0, y;
			y0 = thumbBounds!.Value.Height / 2 + canvasOffsetY;
			// Inverse of GetColorBValue: B = 1 maps to the top margin y0, B = 0 to the bottom.
			y = (canvasBounds!.Value.Height - 2 * y0) * ( 1- bValue) + y0;
			Canvas.SetTop(thumb, y - thumbBounds.Value.Height / 2);
		}

		// Ensures that the thumb does not go beyond the color panel
		// Note: the constant canvasOffsetX, canvasOffsetY
		// considers the shape of the thumb. 
		private double GetCoercedLeftPosition(double left) {
			if(!IsParametersValid()) {
				return left;
			}

			left = Math.Max(left, canvasOffsetX);
			left = Math.Min(left, canvasBounds!.Value.Width - (
				thumbBounds!.Value.Width + canvasOffsetX));
			return left;
		}
		private double GetCoercedTopPosition(double top) {
			if(canvasBounds == null || thumbBounds == null) {
				return top;
			}

			top = Math.Max(top, canvasOffsetY);
			top = Math.Min(top, canvasBounds!.Value.Height - (
				thumbBounds!.Value.Height + canvasOffsetY));
			return top;
		}

		private double GetThumbCenterX() {
			if(!IsParametersValid()) {
				return default;
			}
			return Canvas.GetLeft(thumb) + thumbBounds!.Value.Width / 2;
		}
		private double GetThumbCenterY() {
			if(!IsParametersValid()) {
				return default;
			}
			return Canvas.GetTop(thumb) + thumbBounds!.Value.Height / 2;
		}

		private bool IsParametersValid() {
			return thumb != null && canvas != null && IsBoundsValid();
		}
		private bool IsBoundsValid() {
			return canvasBounds != null && thumbBounds != null;
		}
	}
}
