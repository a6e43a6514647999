/*
 * Window code-behind whose only logic is loading its XAML-defined layout when constructed.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;


namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditGroupSettingsWindow : MxWindow
{
    public EditGroupSettingsWindow()
    {
        // Named controls from the markup exist only after this call.
        InitializeComponent();
    }
}
