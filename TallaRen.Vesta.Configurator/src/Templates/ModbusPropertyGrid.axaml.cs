/*
 * Code-behind for an Avalonia user control whose layout is defined in XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Templates;

internal sealed partial class ModbusPropertyGrid : UserControl
{
    /// <summary>
    /// Builds the child controls declared in the paired XAML markup.
    /// </summary>
    public ModbusPropertyGrid()
        => InitializeComponent();
}
