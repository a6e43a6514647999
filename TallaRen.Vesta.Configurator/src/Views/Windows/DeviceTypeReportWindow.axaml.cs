/*
 * Code-behind for a window whose content is defined in markup.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class DeviceTypeReportWindow : MxWindow
{
    public DeviceTypeReportWindow()
    {
        // Builds the window's controls from the paired XAML.
        InitializeComponent();
    }
}
