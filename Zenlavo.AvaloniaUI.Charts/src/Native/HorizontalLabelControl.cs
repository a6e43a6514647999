/*
 * A TextBlock used as the control for HorizontalLabel elements; it stays out of the logical tree
 * and sends the element-control layout calls to its own layout.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class HorizontalLabelControl : TextBlock, IDrawingAreaElementControl {
        public bool AttachToLogicalTree => false;
        public DrawingAreaElementType Type => DrawingAreaElementType.HorizontalLabel;
        public IDrawingAreaElement Item { get; set; }

        public HorizontalLabelControl() {
            // Hit testing is off, so pointer events reach the chart behind the label.
            IsHitTestVisible = false;
        }

        Size IDrawingAreaElementControl.DesiredSize => DesiredSize;
        void IDrawingAreaElementControl.Measure(Size size) => Measure(size);
        void IDrawingAreaElementControl.Arrange(Rect rect) => Arrange(rect);
    }
}
