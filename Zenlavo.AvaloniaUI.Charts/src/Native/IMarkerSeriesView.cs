/*
 * Marker appearance: color and size, with an optional image given either as an IImage or as a
 * string.
 */
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IMarkerSeriesView {
    Color Color { get; }
    double MarkerSize { get; }
    IImage? MarkerImage { get; }
    string? MarkerImageCss { get; }
}
