/*
 * Avalonia user control whose constructor builds its layout from the paired markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class TacticsUserControl : UserControl
{

    public TacticsUserControl()
    {
        // Builds the visual tree defined in the markup before the control is used.
        this.InitializeComponent();
    }
}
