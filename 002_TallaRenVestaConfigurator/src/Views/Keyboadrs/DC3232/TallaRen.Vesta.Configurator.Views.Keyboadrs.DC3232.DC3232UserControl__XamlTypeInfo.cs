using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232
{
    /// <summary>
    /// Code-behind for the 32-key keypad view; all bindings resolve against the surrounding
    /// DataContext.
    /// </summary>
    internal sealed class DC3232UserControl : UserControl
    {
        public DC3232UserControl()
        {
            InitializeComponent(true);
        }

        /// <summary>
        /// Passing false skips loading the markup.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
