/*
 * Avalonia user control whose constructor sets up its markup-defined content through
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class FormationTextForLoadingUserControl : UserControl
{
    public FormationTextForLoadingUserControl()
    {
        this.InitializeComponent();
    }
}
