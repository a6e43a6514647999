/*
 * Code-behind for a window whose constructor only loads its markup-defined layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditAdditionalSettingsExit : MxWindow
{
    public EditAdditionalSettingsExit()
    {
        InitializeComponent();
    }
}
