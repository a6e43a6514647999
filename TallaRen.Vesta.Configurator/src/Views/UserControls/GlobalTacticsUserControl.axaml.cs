/*
 * Avalonia user control whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class GlobalTacticsUserControl : UserControl
{
    public GlobalTacticsUserControl()
    {
        InitializeComponent();
    }
}
