using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates;

/// <summary>
///     Файл отображения свойств секции.
/// </summary>
internal sealed partial class SectionPropertyGrid : UserControl
{
    public SectionPropertyGrid()
    {
        // The layout is built in code (SectionPropertyGrid.Layout.cs); the closure passed as service
        // provider gives its popup builders this control.
        PopulateLayout(new PopupBuilders(this), this);
    }
}
