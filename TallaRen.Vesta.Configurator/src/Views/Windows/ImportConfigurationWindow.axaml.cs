/*
 * Defines a window whose layout comes entirely from its paired markup, loaded when it is
 * constructed.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using TallaRen.Vesta;
using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ImportConfigurationWindow : MxWindow
{
    public ImportConfigurationWindow()
    {
        // Loads the controls declared in the markup; without this call the window opens empty.
        InitializeComponent();
    }
}
