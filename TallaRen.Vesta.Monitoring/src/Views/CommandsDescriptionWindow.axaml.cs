/*
 * Window whose layout comes entirely from its markup, loaded when constructed.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Monitoring.Views
{
    public sealed partial class CommandsDescriptionWindow : MxWindow
    {
        public CommandsDescriptionWindow()
        {
            this.InitializeComponent();
        }
    }
}
