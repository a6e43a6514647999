/*
 * Avalonia user control whose constructor builds its interface from the paired markup.
 */
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Templates
{
    internal sealed partial class KeyboardPropertyGrid : UserControl
    {
        public KeyboardPropertyGrid()
        {
            // Named child controls exist only after this call.
            InitializeComponent();
        }
    }
}
