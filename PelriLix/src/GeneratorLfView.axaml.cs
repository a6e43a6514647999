/*
 * Code-behind for an Avalonia user control that registers a styled WidthLabel property, defaulting
 * to 65.0, which markup can set, style or bind.
 */
using Avalonia;
using Avalonia.Controls;

namespace PelriLix;

public partial class GeneratorLfView : UserControl
{
    public static readonly StyledProperty<double> WidthLabelProperty =
         AvaloniaProperty.Register<GeneratorLfView, double>(nameof(WidthLabel), 65.0);

    public double WidthLabel
    {
        get => GetValue(WidthLabelProperty);
        set => SetValue(WidthLabelProperty, value);
    }

    public GeneratorLfView()
    {
        // Loads the control's XAML markup, so it must run before any named child controls are
        // used.
        InitializeComponent();
    }
}
