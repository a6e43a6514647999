/*
 * Range area settings: one fill color and a transparency value, plus a separate color, line
 * thickness, marker visibility, marker image and marker size for each of the two boundary lines,
 * marked by the suffixes 1 and 2.
 */
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IRangeAreaSeriesView {
    Color Color { get; }
    Color Color1 { get; }
    Color Color2 { get; }
    bool ShowMarkers1 { get; }
    bool ShowMarkers2 { get; }
    double Transparency { get; }
    double Thickness1 { get; }
    double Thickness2 { get; }
    IImage? Marker1Image { get; }
    IImage? Marker2Image { get; }
    string? Marker1ImageCss { get; }
    string? Marker2ImageCss { get; }
    double Marker1Size { get; }
    double Marker2Size { get; }
}
