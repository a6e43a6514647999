/*
 * Constructs the group tree user control and loads its Avalonia markup layout when created.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class GroupTreeUserControl : UserControl
    {
        public GroupTreeUserControl()
        {
            InitializeComponent();
        }
    }
}
