/*
 * A LayoutTransformControl wrapping a TextBlock serves as the control for RotatedLabel elements.
 * It stays out of the logical tree and passes layout calls to its own layout.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class RotatedLabelControl : LayoutTransformControl, IDrawingAreaElementControl {
        public bool AttachToLogicalTree => false;
        public DrawingAreaElementType Type => DrawingAreaElementType.RotatedLabel;
        public TextBlock TextBlock { get; }
        public IDrawingAreaElement Item { get; set; }

        public RotatedLabelControl() {
            // Hit testing is off, so the label never takes pointer input from the chart.
            IsHitTestVisible = false;
            TextBlock = new TextBlock();
            Child = TextBlock;
        }

        Size IDrawingAreaElementControl.DesiredSize => DesiredSize;
        void IDrawingAreaElementControl.Measure(Size size) => Measure(size);
        void IDrawingAreaElementControl.Arrange(Rect rect) => Arrange(rect);
    }
}
