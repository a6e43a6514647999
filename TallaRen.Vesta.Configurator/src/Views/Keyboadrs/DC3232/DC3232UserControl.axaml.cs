/*
 * Avalonia user control whose constructor only builds its content from the paired markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232
{
    internal sealed partial class DC3232UserControl : UserControl
    {
        public DC3232UserControl()
        {
            // Named child controls are available only after this call returns.
            InitializeComponent(true);
        }
    }
}
