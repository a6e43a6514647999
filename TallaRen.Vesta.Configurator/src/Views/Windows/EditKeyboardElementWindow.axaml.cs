/*
 * A window whose constructor only loads its Avalonia markup through InitializeComponent.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    public EditKeyboardElementWindow()
    {
        InitializeComponent();
    }
}
