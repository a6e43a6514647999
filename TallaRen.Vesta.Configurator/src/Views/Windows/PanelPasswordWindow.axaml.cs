/*
 * Code-behind for a window; its constructor only builds the components declared in markup.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class PanelPasswordWindow : MxWindow
{
    public PanelPasswordWindow()
    {
        InitializeComponent();
    }
}
