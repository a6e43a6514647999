/*
 * Avalonia user control whose constructor only builds its layout from its AXAML markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    public sealed partial class KeyboardGridUserControl : UserControl
    {
        public KeyboardGridUserControl()
        {
            InitializeComponent();
        }
    }
}
