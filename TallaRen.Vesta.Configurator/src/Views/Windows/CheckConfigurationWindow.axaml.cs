/*
 * Avalonia window code-behind whose constructor only loads the window's paired markup.
 */
using TallaRen.Vesta.Common;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class CheckConfigurationWindow : MxWindow
{
    public CheckConfigurationWindow()
    {
        InitializeComponent();
    }
}
