using Avalonia.Controls;

namespace SyvaRa;

public partial class ButtonsStartStop : UserControl
{
    /// <summary>
    /// Bindings read IsAuto, commands and captions from a host-supplied
    /// ButtonsStartStopViewModel.
    /// </summary>
    public ButtonsStartStop()
    {
        InitializeComponent();
    }
}
