/*
 * Chart element that exposes a change event plus a public method that raises it.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IChartElement {
    event ChartElementChangedEventHandler? ChartElementChanged;
    void RaiseChartElementChanged(ChartElementChangedEventArgs args);
}
