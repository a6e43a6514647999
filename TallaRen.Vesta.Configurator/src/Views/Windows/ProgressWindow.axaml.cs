/*
 * Window code-behind whose constructor builds its content from the paired XAML markup.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class ProgressWindow : MxWindow
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }
    }
}
