/*
 * Avalonia user control whose content is defined in its paired XAML.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class LedPropertyGrid : UserControl
{
    public LedPropertyGrid()
    {
        // Loads the XAML-declared children; without this the control renders empty.
        InitializeComponent();
    }
}
