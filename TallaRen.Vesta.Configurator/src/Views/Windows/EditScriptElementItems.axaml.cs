/*
 * Window code-behind whose controls are built from its paired XAML markup.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class EditScriptElementItems : MxWindow
{
    public EditScriptElementItems()
    {
        // Loads the XAML layout; named controls exist only after this call.
        InitializeComponent();
    }
}
