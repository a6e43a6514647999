/*
 * Avalonia user control whose constructor loads its markup, then passes itself to Populate.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class GroupTreeUserControl : UserControl
{
    public GroupTreeUserControl()
    {
        InitializeComponent();
        // Called after InitializeComponent, so the markup is already loaded.
        Populate(null, this);
    }
}
