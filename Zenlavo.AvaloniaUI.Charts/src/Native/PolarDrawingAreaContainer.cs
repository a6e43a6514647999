/*
 * Gives a polar chart the navigation defined by NavigationDrawingAreaContainer. Drags and
 * drag-zooms always start, and scrolling, zooming and reset go to PolarDrawingAreaViewData. There
 * is no selected axis, so the scroll cursor is always SizeAll. Without polar view data, every
 * operation reports unhandled.
 */
using Avalonia;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class PolarDrawingAreaContainer : NavigationDrawingAreaContainer {
        PolarDrawingAreaViewData PolarViewData => ViewData as PolarDrawingAreaViewData;

        protected override AxisLayout SelectedAxis => null;

        protected override bool BeginDrag(PointerPoint point) {
            return true;
        }

        protected override bool BeginDragZoom(PointerPoint point) {
            return true;
        }

        protected override bool Scroll(Point start, Point end) {
            return PolarViewData?.Scroll(start, end) == true;
        }

        /// <summary>
        /// Returning false leaves Ctrl+arrow key presses unhandled.
        /// </summary>
        protected override bool ScrollByKey(float deltaX, float deltaY) {
            return false;
        }

        protected override bool EndScroll(PointerPoint point) {
            return true;
        }

        /// <summary>
        /// Clears the zoom rectangle before applying the zoom between the two points.
        /// </summary>
        protected override bool Zoom(Point start, Point end) {
            PolarViewData?.ChartController.UpdateZoomRect(null, null);
            return PolarViewData?.Zoom(start, end) == true;
        }

        /// <summary>
        /// The wheel zooms only when the pointer lies inside the viewport.
        /// </summary>
        protected override bool ZoomByWheel(Point position, double delta) {
            return PolarViewData?.InViewport(position) == true &&
                   PolarViewData.Zoom(position, delta);
        }

        protected override bool ZoomByKey(float delta) {
            return PolarViewData?.Zoom(delta) == true;
        }

        protected override bool ResetZoom() {
            return PolarViewData?.ResetZoom() == true;
        }
    }
}
