using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

/// <summary>
///     Файл отображения свойств секции.
/// </summary>
internal sealed partial class SectionPropertyGrid : UserControl
{
    public SectionPropertyGrid()
    {
        // Loads the markup layout; named controls stay unset until this runs.
        InitializeComponent();
    }
}
