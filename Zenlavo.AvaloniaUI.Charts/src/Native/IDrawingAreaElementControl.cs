/*
 * Control paired with a drawing-area element through Item, laid out with Avalonia's
 * Measure-then-Arrange pattern.
 */
using Avalonia;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public interface IDrawingAreaElementControl : ILogical {
    bool AttachToLogicalTree { get; }
    Size DesiredSize { get; }
    DrawingAreaElementType Type { get; }
    IDrawingAreaElement Item { get; set; }
    void Measure(Size size);
    void Arrange(Rect rect);
}
