/*
 * Area series view that combines line and marker settings and adds a transparency value.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IAreaSeriesView : ILineSeriesView, IMarkerSeriesView {
    double Transparency { get; }
}
