/*
 * Line series view settings: marker visibility and line thickness, in addition to marker
 * properties.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface ILineSeriesView : IMarkerSeriesView {
    bool ShowMarkers { get; }
    double Thickness { get; }
}
