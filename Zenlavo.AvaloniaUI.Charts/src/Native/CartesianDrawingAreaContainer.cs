/*
 * Turns pointer drags, mouse wheel and key input into scroll and zoom requests on cartesian view
 * data. A drag or zoom gesture first records the axis under the pointer, and later Scroll calls
 * limit movement to that axis until EndScroll clears it. When ViewData is not cartesian view data,
 * every override returns false.
 */
using Avalonia;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public class CartesianDrawingAreaContainer : NavigationDrawingAreaContainer
{
	AxisLayout selectedAxis;
	/// <summary>
	/// One key press scrolls by a tenth of the measured size, so a width of 500 gives a step of 50.
	/// </summary>
	double ScrollStepX => DesiredSize.Width / 10;
	double ScrollStepY => DesiredSize.Height / 10;
	CartesianDrawingAreaViewData? CartesianViewData => ViewData as CartesianDrawingAreaViewData;
	protected override AxisLayout SelectedAxis => selectedAxis;

	protected override bool BeginDrag(PointerPoint point)
	{
		if (CartesianViewData?.ScrollMouseButtons.IsPressed(point.Properties.PointerUpdateKind) == true)
		{
			// This axis is kept until EndScroll; it can be null, and Scroll then passes a null
			// axis.
			selectedAxis = CartesianViewData?.GetAxis(point.Position);
			return true;
		}

		return false;
	}

	protected override bool BeginDragZoom(PointerPoint point)
	{
		selectedAxis = CartesianViewData?.GetAxis(point.Position);
		if (selectedAxis == null)
			return CartesianViewData?.InViewport(point.Position) ?? false;
		return true;
	}

	protected override bool Scroll(Point start, Point end)
	{
		// The Y delta is negated before scrolling: dragging from (100,50) to (80,70) gives a delta
		// of (20,-20) and calls Scroll(axis, 20, 20).
		var delta = start - end;
		return CartesianViewData?.Scroll(selectedAxis?.Axis, delta.X, -delta.Y) ?? false;
	}

	protected override bool ScrollByKey(float deltaX, float deltaY) => CartesianViewData?.Scroll(null, deltaX * ScrollStepX, deltaY * ScrollStepY) ?? false;

	protected override bool EndScroll(PointerPoint point)
	{
		if (CartesianViewData?.ScrollMouseButtons.IsReleased(point.Properties.PointerUpdateKind) == true)
		{
			selectedAxis = null;
			return true;
		}

		return false;
	}

	protected override bool Zoom(Point start, Point end)
	{
		// The zoom rectangle is cleared before the zoom is applied.
		CartesianViewData?.ChartController.UpdateZoomRect(null, null, null);
		return CartesianViewData?.Zoom(start, end) ?? false;
	}

	protected override bool ZoomByWheel(Point position, double delta)
	{
		if (CartesianViewData != null)
		{
			var axisLayout = CartesianViewData.GetAxis(position);
			// Wheel zoom applies only over the viewport or an axis; over an axis, the zoom is
			// limited to that axis.
			if (CartesianViewData.InViewport(position) || axisLayout != null)
				return CartesianViewData.Zoom(position, delta, axisLayout?.Axis);
		}

		return false;
	}
	protected override bool ZoomByKey(float delta) => CartesianViewData?.Zoom(delta, null) ?? false;
	protected override bool ResetZoom() => CartesianViewData?.ResetZoom() ?? false;
}
