/*
 * Avalonia user control code-behind whose constructor only loads the layout declared in its
 * markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class DeviceGridTreeUserControl : UserControl
{
    public DeviceGridTreeUserControl()
    {
        this.InitializeComponent();
    }
}
