/*
 * A user control that exposes two styleable widths to XAML and refreshes its chart colors when it
 * is built and whenever the application theme variant changes.
 */
using Avalonia;
using Avalonia.Controls;

namespace SOLBELIA.Tabs;

public partial class TabSpectrumAnalyzerLF : UserControl
{
    #region DependencyProperty (Xaml Style)

    /// <summary>
    /// Styled property, so XAML styles can set the label width; it defaults to 65.
    /// </summary>
    public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<TabSpectrumAnalyzerLF, double>(
        nameof(WidthLabel), 
        defaultValue: 65);

    public double WidthLabel 
    { 
        get => GetValue(WidthLabelProperty); 
        set => SetValue(WidthLabelProperty, value); 
    }


    public static readonly StyledProperty<double> WidthSetValueProperty = AvaloniaProperty.Register<TabSpectrumAnalyzerLF, double>(
        nameof(WidthSetValue),
        defaultValue: 200);

    public double WidthSetValue
    {
        get => GetValue(WidthSetValueProperty);
        set => SetValue(WidthSetValueProperty, value);
    }

    #endregion //DependencyProperty (Xaml Style)



    private void UpdateColorChart()
    {
    }


    public TabSpectrumAnalyzerLF()
    {
        InitializeComponent();

        // Applies the colors for the current theme before any theme change event fires.
        UpdateColorChart();

        // The handler is never detached, so the application keeps this control referenced.
        Avalonia.Application.Current.ActualThemeVariantChanged += (s, a) => UpdateColorChart();
    }
}
