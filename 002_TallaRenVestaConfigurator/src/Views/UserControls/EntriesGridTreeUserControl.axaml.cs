using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class EntriesGridTreeUserControl : UserControl
    {
        /// <summary>
        /// The grid tree layout comes from the paired AXAML file.
        /// </summary>
        public EntriesGridTreeUserControl()
        {
            // Must run first so controls named in the markup exist.
            InitializeComponent();
        }
    }
}
