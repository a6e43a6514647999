/*
 * Avalonia styled properties for a vertical range editor whose layout comes from XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace ParnasCharts;

/// <summary>Edits a Y axis' visible range (TopRange, BottomRange) or switches it to auto-scale.</summary>
public partial class ScaleAxisY : UserControl
{
    /// <summary>
    /// TopRange, BottomRange and IsAutoScaleY bind two-way by default, so edits in the control flow
    /// back to the bound axis model without setting a BindingMode in XAML.
    /// </summary>
    public static readonly StyledProperty<double> TopRangeProperty =
        AvaloniaProperty.Register<ScaleAxisY, double>(nameof(TopRange), defaultBindingMode: BindingMode.TwoWay);
    public static readonly StyledProperty<double> BottomRangeProperty =
        AvaloniaProperty.Register<ScaleAxisY, double>(nameof(BottomRange), defaultBindingMode: BindingMode.TwoWay);
    /// <summary>
    /// Defaults to false, so a control with no bound source starts on the manual range.
    /// </summary>
    public static readonly StyledProperty<bool> IsAutoScaleYProperty =
        AvaloniaProperty.Register<ScaleAxisY, bool>(nameof(IsAutoScaleY), defaultBindingMode: BindingMode.TwoWay);
    /// <summary>
    /// Text properties with a null default and the usual one-way binding.
    /// </summary>
    public static readonly StyledProperty<string> LabelProperty =
        AvaloniaProperty.Register<ScaleAxisY, string>(nameof(Label));
    public static readonly StyledProperty<string> SuffixProperty =
        AvaloniaProperty.Register<ScaleAxisY, string>(nameof(Suffix));

    public double TopRange { get => GetValue(TopRangeProperty); set => SetValue(TopRangeProperty, value); }
    public double BottomRange { get => GetValue(BottomRangeProperty); set => SetValue(BottomRangeProperty, value); }
    public bool IsAutoScaleY { get => GetValue(IsAutoScaleYProperty); set => SetValue(IsAutoScaleYProperty, value); }
    public string Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public string Suffix { get => GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }

    public ScaleAxisY()
    {
        InitializeComponent();
    }
}
