/*
 * Drawing area that is both an element and its own control, with optional colors and a border
 * thickness.
 */
using Avalonia;
using Avalonia.LogicalTree;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IDrawingArea : IDrawingAreaElement, IDrawingAreaElementControl, ILogical {
    Color? Background { get; }
    Color? BorderColor { get; }
    Color? SelectionColor { get; }
    Thickness BorderThickness { get; }
    void InvalidateVisual();
}
