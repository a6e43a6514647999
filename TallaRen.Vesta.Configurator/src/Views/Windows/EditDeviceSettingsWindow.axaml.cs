/*
 * Window with no logic of its own: its content comes from the paired Avalonia markup, which the
 * constructor loads.
 */
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Models.Enum;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditDeviceSettingsWindow : Zenlavo.AvaloniaUI.Controls.Common.MxWindow
{
    public EditDeviceSettingsWindow()
    {
        // Builds the controls declared in markup; without this call the window opens empty.
        InitializeComponent();
    }
}
