/*
 * Builds this user control and loads its declared layout when it is constructed.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class EntriesGridTreeUserControl : UserControl
{
    public EntriesGridTreeUserControl()
    {
        InitializeComponent();
    }
}
