/*
 * Avalonia styled properties for a horizontal range editor whose layout comes from XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace ParnasCharts;

/// <summary>Edits an X axis' visible range LeftRange..RightRange within Minimum..Maximum.</summary>
public partial class ScaleAxisX : UserControl
{
    /// <summary>
    /// Binds two-way by default, so a plain binding in XAML writes the user's edits back to the
    /// source without stating a mode.
    /// </summary>
    public static readonly StyledProperty<double> LeftRangeProperty =
        AvaloniaProperty.Register<ScaleAxisX, double>(nameof(LeftRange), defaultBindingMode: BindingMode.TwoWay);
    public static readonly StyledProperty<double> RightRangeProperty =
        AvaloniaProperty.Register<ScaleAxisX, double>(nameof(RightRange), defaultBindingMode: BindingMode.TwoWay);
    /// <summary>
    /// Minimum defaults to 0 and Maximum to 100; both bind one-way by default, so the control only
    /// reads the limits.
    /// </summary>
    public static readonly StyledProperty<double> MinimumProperty =
        AvaloniaProperty.Register<ScaleAxisX, double>(nameof(Minimum));
    public static readonly StyledProperty<double> MaximumProperty =
        AvaloniaProperty.Register<ScaleAxisX, double>(nameof(Maximum), 100);
    /// <summary>
    /// Label and Suffix are display texts only and default to null.
    /// </summary>
    public static readonly StyledProperty<string> LabelProperty =
        AvaloniaProperty.Register<ScaleAxisX, string>(nameof(Label));
    public static readonly StyledProperty<string> SuffixProperty =
        AvaloniaProperty.Register<ScaleAxisX, string>(nameof(Suffix));

    public double LeftRange { get => GetValue(LeftRangeProperty); set => SetValue(LeftRangeProperty, value); }
    public double RightRange { get => GetValue(RightRangeProperty); set => SetValue(RightRangeProperty, value); }
    public double Minimum { get => GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public string Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public string Suffix { get => GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }

    public ScaleAxisX()
    {
        InitializeComponent();
    }
}
