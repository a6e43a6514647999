/*
 * Avalonia user control whose visual tree comes entirely from its paired XAML markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Editors;
using ParnasCharts;

namespace SOLBELIA
{
    public partial class SettingsFstekAepResearchView : UserControl
    {
        public SettingsFstekAepResearchView()
        {
            // Loads the markup; named child controls exist only after this call.
            InitializeComponent();
        }
    }
}
