/*
 * Change args wrapping one Avalonia property change of the sender, as raised by the
 * OnPropertyChanged overrides of both chart element base classes.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    class ChartElementPropertyChangedEventArgs : ChartElementChangedEventArgs {
            public AvaloniaPropertyChangedEventArgs Args { get; }
            public ChartElementPropertyChangedEventArgs(IChartElement sender, AvaloniaPropertyChangedEventArgs args) : base(sender) {
                Args = args;
            }
    }
}
