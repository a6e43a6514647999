/*
 * Declares a window whose constructor does nothing but build its content from the paired markup
 * layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using TallaRen.Vesta.Configurator.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class WriteConfigurationDeviceWindow : MxWindow
{
    public WriteConfigurationDeviceWindow()
    {
        // Loads the markup, so named child controls exist only after this call returns.
        InitializeComponent();
    }
}
