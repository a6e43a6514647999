/*
 * User control that builds its UI, calls UpdateColorChart once, then calls it again whenever the
 * application's theme variant changes.
 */
using Avalonia.Controls;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;
using ParnasCharts;

namespace SOLBELIA.Tabs;

public partial class TabResearchAEP : UserControl
{
    void UpdateColorChart()
    {
    }

    public TabResearchAEP()
    {
        InitializeComponent();
        UpdateColorChart();

        // Subscribes at application level, so each theme switch reruns the chart update.
        Avalonia.Application.Current.ActualThemeVariantChanged += (s, a) =>
        { UpdateColorChart(); };
    }
}
