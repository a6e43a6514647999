/*
 * Avalonia user control whose layout comes from its paired XAML markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    public sealed partial class AccessKeysGridUserControl : UserControl
    {
        public AccessKeysGridUserControl()
        {
            // Builds that XAML-defined content each time the control is constructed.
            InitializeComponent(loadXaml: true);
        }
    }
}
