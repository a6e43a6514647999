/*
 * Code-behind for a settings view with no logic of its own. Its constructor only loads the XAML
 * layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SOLBELIA 
{
    public partial class SettingsResearchLfPeminView : UserControl
    {
        public SettingsResearchLfPeminView()
        {
            this.InitializeComponent();
        }
    }
}
