/*
 * A Border holding a TextBlock serves as the control for HorizontalBorderLabel elements. It stays
 * out of the logical tree.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class HorizontalBorderLabelControl : Border, IDrawingAreaElementControl {
        public bool AttachToLogicalTree => false;
        public DrawingAreaElementType Type => DrawingAreaElementType.HorizontalBorderLabel;
        public IDrawingAreaElement Item { get; set; }
        public TextBlock TextBlock { get; }

        public HorizontalBorderLabelControl() {
            TextBlock = new TextBlock();
            Child = TextBlock;
        }

        /// <summary>
        /// These explicit members pass the element-control layout calls straight to the Border's
        /// own measure, arrange and desired size.
        /// </summary>
        Size IDrawingAreaElementControl.DesiredSize => DesiredSize;
        void IDrawingAreaElementControl.Measure(Size size) => Measure(size);
        void IDrawingAreaElementControl.Arrange(Rect rect) => Arrange(rect);
    }
}
