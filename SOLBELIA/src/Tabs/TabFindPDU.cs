/*
 * A user control that exposes two width values as Avalonia styled properties and calls
 * UpdateColorChart at construction and again whenever the application's theme variant changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SOLBELIA.Tabs;

public partial class TabFindPDU : UserControl
{
    public TabFindPDU()
    {
        InitializeComponent();

        // Called once here so the current theme applies before any change event fires.
        UpdateColorChart();

        // Subscribes to an application-wide event, so Application.Current must already exist when
        // the control is constructed.
        Application.Current.ActualThemeVariantChanged += (s, a) =>
        {
            UpdateColorChart();
        };
    }    

    private void UpdateColorChart()
    {


    }

    public double WidthLabel
    {
        get => GetValue(WidthLabelProperty);
        set => SetValue(WidthLabelProperty, value);
    }

    public double WidthSetValue
    {
        get => GetValue(WidthSetValueProperty);
        set => SetValue(WidthSetValueProperty, value);
    }

    /// <summary>
    /// Defaults to 65; the wrappers above read and write through this registration, so styles and
    /// bindings can also set it.
    /// </summary>
    public static readonly StyledProperty<double> WidthLabelProperty =
        AvaloniaProperty.Register<TabFindPDU, double>(nameof(WidthLabel), 65);

    /// <summary>
    /// Defaults to 200.
    /// </summary>
    public static readonly StyledProperty<double> WidthSetValueProperty =
        AvaloniaProperty.Register<TabFindPDU, double>(nameof(WidthSetValue), 200);    
}
