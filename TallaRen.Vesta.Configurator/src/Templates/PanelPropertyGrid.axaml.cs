/*
 * Avalonia user control whose constructor loads its layout from the paired markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class PanelPropertyGrid : UserControl
{
    public PanelPropertyGrid()
    {
        InitializeComponent();
    }
}
