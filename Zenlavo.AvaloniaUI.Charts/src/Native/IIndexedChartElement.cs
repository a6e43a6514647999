/*
 * Chart element with a settable integer index.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IIndexedChartElement {
    int Index { get; set; }
}
