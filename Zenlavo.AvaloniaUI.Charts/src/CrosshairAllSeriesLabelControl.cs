/*
 * A templated control that implements the drawing-area element interface explicitly. It reports
 * the CrosshairAllSeriesLabel type and attachment to the logical tree, and passes Measure, Arrange
 * and DesiredSize straight to the Avalonia layout members.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class CrosshairAllSeriesLabelControl : TemplatedControl, IDrawingAreaElementControl {
        bool IDrawingAreaElementControl.AttachToLogicalTree => true;
        DrawingAreaElementType IDrawingAreaElementControl.Type => DrawingAreaElementType.CrosshairAllSeriesLabel;
        /// <summary>
        /// Plain storage that is set and read only through the interface.
        /// </summary>
        IDrawingAreaElement IDrawingAreaElementControl.Item { get; set; }
        Size IDrawingAreaElementControl.DesiredSize => DesiredSize;
        void IDrawingAreaElementControl.Measure(Size size) {
            Measure(size);
        }
        void IDrawingAreaElementControl.Arrange(Rect rect) {
            Arrange(rect);
        }
    }
}
