/*
 * Gives Smith charts a container with no navigation, only crosshair tracking. The crosshair is
 * refreshed after each layout and follows the pointer inside the viewport. It is hidden when the
 * pointer moves outside the viewport or leaves the control.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class SmithDrawingAreaContainer : DrawingAreaContainer {
        SmithDrawingAreaViewData SmithViewData => ViewData as SmithDrawingAreaViewData;

        protected override void OnLayoutUpdated() {
            SmithViewData?.UpdateCrosshair(true);
            base.OnLayoutUpdated();
        }

        protected override void OnPointerMoved(PointerEventArgs e) {
            var position = e.GetPosition(this);
            if (SmithViewData?.InViewport(position) == true) {
                SmithViewData.UpdateCrosshair(true, position);
            }
            else {
                SmithViewData?.UpdateCrosshair(false);
            }
            base.OnPointerMoved(e);
        }

        protected override void OnPointerExited(PointerEventArgs e) {
            SmithViewData?.UpdateCrosshair(false);
            base.OnPointerExited(e);
        }
    }
}
