/*
 * Window on MxWindow whose content is defined in its paired AXAML markup.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class AddPartitionWindow : MxWindow
    {
        public AddPartitionWindow()
        {
            // Without this call, the markup's controls never appear.
            InitializeComponent();
        }
    }
}
