/*
 * Defines a window whose constructor only loads the controls declared in its paired markup file.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AddDescriptionWindow : MxWindow
{
    public AddDescriptionWindow()
    {
        InitializeComponent();
    }
}
