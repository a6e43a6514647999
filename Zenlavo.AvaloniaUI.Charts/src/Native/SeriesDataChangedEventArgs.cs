/*
 * Element-change arguments for a series whose data adapter reported a change, exposing Sender as a
 * Series along with the adapter's arguments.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native {
    class SeriesDataChangedEventArgs : ChartElementChangedEventArgs {
        public new Series Series { get { return (Series)Sender; } }
        public SeriesDataAdapterDataChangedEventArgs Args { get; }
        public SeriesDataChangedEventArgs(Series series, SeriesDataAdapterDataChangedEventArgs args) : base(series) { Args = args; }
    }
}
