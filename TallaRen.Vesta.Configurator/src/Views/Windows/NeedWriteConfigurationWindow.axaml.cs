/*
 * Code-behind for a window whose constructor only loads its layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class NeedWriteConfigurationWindow : MxWindow
    {
        public NeedWriteConfigurationWindow()
        {
            // Builds the controls declared in the paired markup.
            InitializeComponent();
        }
    }
}
