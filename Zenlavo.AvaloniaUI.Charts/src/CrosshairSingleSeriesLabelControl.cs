/*
 * A templated control for the crosshair's single-series label that the drawing area handles
 * through IDrawingAreaElementControl. It reports its element type, asks to be attached to the
 * logical tree, and passes measure, arrange and desired size straight to the standard Avalonia
 * layout members.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Zenlavo.AvaloniaUI.Charts.Native;


namespace Zenlavo.AvaloniaUI.Charts {
    public class CrosshairSingleSeriesLabelControl : TemplatedControl, IDrawingAreaElementControl, Avalonia.LogicalTree.ILogical {

        public CrosshairSingleSeriesLabelControl() {
        }

        bool IDrawingAreaElementControl.AttachToLogicalTree => true;
        DrawingAreaElementType IDrawingAreaElementControl.Type => DrawingAreaElementType.CrosshairSingleSeriesLabel;
        IDrawingAreaElement IDrawingAreaElementControl.Item { get; set; }

        Avalonia.Size IDrawingAreaElementControl.DesiredSize => DesiredSize;

        void IDrawingAreaElementControl.Measure(Avalonia.Size size) => Measure(size);
        void IDrawingAreaElementControl.Arrange(Avalonia.Rect rect) => Arrange(rect);
    }
}
