/*
 * Avalonia user control whose constructor only loads its paired markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class FormationDescriptionUserControl : UserControl
{
    public FormationDescriptionUserControl()
    {
        // Builds the child controls; they do not exist until this runs.
        InitializeComponent();
    }
}
