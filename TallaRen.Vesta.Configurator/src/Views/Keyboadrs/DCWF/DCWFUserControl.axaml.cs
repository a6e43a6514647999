using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFUserControl : UserControl
{
    public DCWFUserControl()
    {
        // The layout is built in code (DCWFUserControl.2); there is no markup.
        BuildLayout();
    }
}
