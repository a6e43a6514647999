/*
 * Window code-behind that only loads its paired XAML layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class EditAccessKeySettingsWindow : MxWindow
{
    public EditAccessKeySettingsWindow()
    {
        // Skipping this call leaves the window without its XAML-defined controls.
        this.InitializeComponent();
    }
}
