/*
 * Avalonia window code-behind whose layout and controls come from its paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AddGroupWindow : MxWindow
{
    public AddGroupWindow()
    {
        // Loads the XAML content, so named controls exist only after this call.
        InitializeComponent();
    }
}
