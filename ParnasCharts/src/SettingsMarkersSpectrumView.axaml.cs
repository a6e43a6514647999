/*
 * Code-behind for the spectrum marker settings view; it only loads the XAML layout.
 */
using Avalonia.Controls;

namespace ParnasCharts;

public partial class SettingsMarkersSpectrumView : UserControl
{
    public SettingsMarkersSpectrumView()
    {
        InitializeComponent();
    }
}
