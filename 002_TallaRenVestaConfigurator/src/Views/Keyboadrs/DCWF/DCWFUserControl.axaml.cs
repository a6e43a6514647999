using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFUserControl : UserControl
{
    public DCWFUserControl()
    {
        // Loads the markup layout; named controls exist only after this call.
        InitializeComponent();
    }
}
