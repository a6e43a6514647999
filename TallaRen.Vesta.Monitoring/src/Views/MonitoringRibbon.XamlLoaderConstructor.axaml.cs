/*
 * Builds the control's content from its XAML markup at construction.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Monitoring.Views
{
    internal sealed partial class MonitoringRibbon : UserControl
    {
        public MonitoringRibbon()
        {
            // Controls declared in the markup exist only after this call returns.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
