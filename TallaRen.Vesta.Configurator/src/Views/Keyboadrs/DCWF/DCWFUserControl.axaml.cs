using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFUserControl : UserControl
{
    public DCWFUserControl()
    {
        // The layout is built in code (DCWFUserControl.Layout.cs); there is no markup.
        BuildLayout();
    }
}
