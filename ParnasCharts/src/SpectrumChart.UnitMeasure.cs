using CommunityToolkit.Mvvm.ComponentModel;
using SyvaRa;

namespace ParnasCharts;

public partial class SpectrumChart
{
    /// <summary>Unit of the levels in Data, shown beside the marker values.</summary>
    [ObservableProperty] private UnitMeasure _unitMeasure;
}
