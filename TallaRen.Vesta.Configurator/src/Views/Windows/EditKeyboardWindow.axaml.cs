/*
 * Window code-behind whose constructor only loads its XAML-defined layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardWindow : MxWindow
{
    public EditKeyboardWindow()
    {
        // Named controls are usable only after this call.
        InitializeComponent();
    }
}
