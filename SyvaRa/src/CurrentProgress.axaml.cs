/*
 * Avalonia user control that exposes a styleable double WidthLabel, defaulting to 95.0, and builds
 * its markup-defined layout when constructed.
 */
using Avalonia;
using Avalonia.Controls;

namespace SyvaRa;

public partial class CurrentProgress : UserControl
{
    public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<CurrentProgress, double>(nameof(WidthLabel), 95.0);

    
    /// <summary>
    /// Reads and writes go through WidthLabelProperty, so styles and bindings can also set this
    /// value.
    /// </summary>
    public double WidthLabel
    {
        get => GetValue(WidthLabelProperty);
        set => SetValue(WidthLabelProperty, value);
    }

    public CurrentProgress()
    {
        this.InitializeComponent();
    }
}
