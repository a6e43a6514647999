/*
 * Item placed in a drawing area; it creates its own control and refreshes it through UpdateControl
 * within a container.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IDrawingAreaElement {
    Rect Bounds { get; set; }
    DrawingAreaElementType Type { get; }
    IDrawingAreaElementControl Control { get; }
    IDrawingAreaElementControl CreateControl();
    void UpdateControl(DrawingAreaContainer container, IDrawingAreaElementControl control);
}
