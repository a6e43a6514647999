/*
 * Window whose layout comes entirely from its paired XAML markup.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AddGlobalTacticWindow : MxWindow
{
    public AddGlobalTacticWindow()
    {
        // Loads the XAML so its controls exist after construction.
        InitializeComponent(true);
    }
}
