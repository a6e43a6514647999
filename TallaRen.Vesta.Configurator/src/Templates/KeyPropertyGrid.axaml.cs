/*
 * An Avalonia user control with no logic of its own; construction only calls InitializeComponent.
 */
namespace TallaRen.Vesta.Configurator.Templates
{
    using Avalonia.Controls;
    using Avalonia.Markup.Xaml;

    internal sealed partial class KeyPropertyGrid : UserControl
    {
        public KeyPropertyGrid()
        {
            this.InitializeComponent();
        }
    }
}
