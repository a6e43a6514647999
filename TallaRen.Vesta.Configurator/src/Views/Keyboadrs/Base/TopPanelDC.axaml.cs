/*
 * Code-behind for a user control whose content is defined in its paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;

internal sealed partial class TopPanelDC : UserControl
{
    public TopPanelDC()
    {
        InitializeComponent();
    }
}
