/*
 * Code-behind for the oscillogram X-scale view; it only loads the XAML layout.
 */
using Avalonia.Controls;

namespace ParnasCharts;

public partial class OscillogramScaleAxisXView : UserControl
{
    public OscillogramScaleAxisXView()
    {
        InitializeComponent();
    }
}
