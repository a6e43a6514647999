using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class RowDropIndicator {
        public RowDropIndicator() {
            IndicatorControl = new DropIndicatorControl();
            // Off so the indicator can draw outside the bounds of the row it adorns.
            AdornerLayer.SetIsClipEnabled(IndicatorControl, false);
            // It lies under the pointer (across the middle of the row for Inside); taking the hit test there would
            // make the drag leave the row it marks, which clears the drop target before the button is let go.
            IndicatorControl.IsHitTestVisible = false;
        }
        Control? lastAdornedElement;
        AdornerLayer? adornerLayer;
        protected DropIndicatorControl IndicatorControl { get; }
        public Control? AdornedElement { get { return lastAdornedElement; } }
        public DropPosition Position { get { return IndicatorControl.DropPosition; } }
        public void Show(Control adornedElement, DropPosition dropPosition) {
            // On the same element only the position changes, so the adorner is not removed and
            // added again.
            if(lastAdornedElement == adornedElement) {
                IndicatorControl.DropPosition = dropPosition;
                return;
            }
            // Hide first so the indicator control is never a child of two adorner layers.
            Hide();
            this.adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            // Without an adorner layer nothing is shown and the adorned element stays null, so the
            // next Show tries again.
            if(adornerLayer == null) return;
            adornerLayer.Children.Add(IndicatorControl);
            AdornerLayer.SetAdornedElement(IndicatorControl, adornedElement);
            lastAdornedElement = adornedElement;
            IndicatorControl.DropPosition = dropPosition;
        }
        public void Hide() {
            if(this.adornerLayer != null) {
                this.adornerLayer.Children.Remove(IndicatorControl);
            }
            lastAdornedElement = null;
        }
    }
}
