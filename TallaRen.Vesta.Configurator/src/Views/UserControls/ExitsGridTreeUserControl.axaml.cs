/*
 * Avalonia user control whose constructor builds its visual content from its paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class ExitsGridTreeUserControl : UserControl
{
    public ExitsGridTreeUserControl()
    {
        InitializeComponent();
    }
}
