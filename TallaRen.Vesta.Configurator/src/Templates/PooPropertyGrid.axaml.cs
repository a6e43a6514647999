/*
 * Code-behind for an Avalonia user control whose layout is defined in markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class PooPropertyGrid : UserControl
{
    public PooPropertyGrid()
    {
        // Loads the paired markup; named children exist only after this call.
        InitializeComponent();
    }
}
