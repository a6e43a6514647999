/*
 * Avalonia window deriving from MxWindow; its constructor only builds the window's content from
 * XAML markup.
 */
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class WriteICRS485ConfigurationWindow : MxWindow
{
    public WriteICRS485ConfigurationWindow()
    {
        InitializeComponent();
    }

}
