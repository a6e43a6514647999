/*
 * Avalonia user control whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCF;

internal sealed partial class DCFUserControl : UserControl
{
    public DCFUserControl()
    {
        InitializeComponent();
    }  
}
