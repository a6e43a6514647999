/*
 * Defines a window whose constructor only initializes its components from the paired markup, with
 * no added behavior.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class GetVersionWindow : MxWindow
    {
        public GetVersionWindow()
        {
            InitializeComponent(true);
        }
    }
}
