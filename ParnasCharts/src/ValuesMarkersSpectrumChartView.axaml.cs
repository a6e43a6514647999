using Avalonia.Controls;

namespace ParnasCharts;

public partial class ValuesMarkersSpectrumChartView : UserControl
{
    public ValuesMarkersSpectrumChartView()
    {
        InitializeComponent();
    }
}
