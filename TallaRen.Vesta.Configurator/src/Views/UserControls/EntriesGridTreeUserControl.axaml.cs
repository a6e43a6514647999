using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class EntriesGridTreeUserControl : UserControl
    {
        /// <summary>
        /// The grid tree layout is built in code (EntriesGridTreeUserControl.cs).
        /// </summary>
        public EntriesGridTreeUserControl()
        {
            InitializeLayout();
        }
    }
}
