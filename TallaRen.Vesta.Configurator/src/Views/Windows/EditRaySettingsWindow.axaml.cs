/*
 * Window whose constructor just loads its paired markup layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class EditRaySettingsWindow : MxWindow
    {
        public EditRaySettingsWindow()
        {
            // Markup controls exist only after this call.
            this.InitializeComponent();
        }
    }
}
