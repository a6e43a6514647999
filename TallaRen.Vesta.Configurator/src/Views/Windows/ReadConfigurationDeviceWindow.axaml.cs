/*
 * Defines an MxWindow subclass whose constructor only calls the generated InitializeComponent to
 * build its markup layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ReadConfigurationDeviceWindow : MxWindow
{
    public ReadConfigurationDeviceWindow()
    {
        this.InitializeComponent(true);
    }
}
