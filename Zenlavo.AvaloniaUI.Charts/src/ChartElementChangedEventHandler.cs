/*
 * Signature for chart element change handlers; unlike EventHandler, no sender is passed.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public delegate void ChartElementChangedEventHandler(ChartElementChangedEventArgs e);
