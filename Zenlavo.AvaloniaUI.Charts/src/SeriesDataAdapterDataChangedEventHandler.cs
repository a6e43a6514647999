/*
 * Data-changed handler signature that receives the source adapter along with the arguments.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public delegate void SeriesDataAdapterDataChangedEventHandler(ISeriesDataAdapter adapter, SeriesDataAdapterDataChangedEventArgs e);
