using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Metadata;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

sealed partial class FormationFloorUserControl : UserControl
{
    /// <summary>
    /// Конструктор для Авалонии.
    /// </summary>
    public FormationFloorUserControl()
        => InitializeComponent(true);
}
