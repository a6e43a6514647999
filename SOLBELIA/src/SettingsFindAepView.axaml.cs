/*
 * Avalonia user control exposing three styled properties (two widths with defaults of 65 and 200,
 * and an optional command) so a parent can set them through bindings or styles.
 */
using Avalonia;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;

namespace SOLBELIA;

public partial class SettingsFindAepView : UserControl
{
    public static readonly StyledProperty<double> WidthLabelProperty =
        AvaloniaProperty.Register<SettingsFindAepView, double>(nameof(WidthLabel), 65);

    public double WidthLabel
    {
        get => GetValue(WidthLabelProperty);
        set => SetValue(WidthLabelProperty, value);
    }
    
    public static readonly StyledProperty<double> WidthSetValueProperty =
        AvaloniaProperty.Register<SettingsFindAepView, double>(nameof(WidthSetValue), 200);

    public double WidthSetValue
    {
        get => GetValue(WidthSetValueProperty);
        set => SetValue(WidthSetValueProperty, value);
    }
    
    /// <summary>
    /// No default value is registered, so the command stays null until a parent binds one.
    /// </summary>
    public static readonly StyledProperty<RelayCommand?> OpenCustomCommandProperty =
        AvaloniaProperty.Register<SettingsFindAepView, RelayCommand?>(nameof(OpenCustomCommand));

    public RelayCommand? OpenCustomCommand
    {
        get => GetValue(OpenCustomCommandProperty);
        set => SetValue(OpenCustomCommandProperty, value);
    }
    
    public SettingsFindAepView()
    {
        // Loads the content declared in the matching XAML file.
        InitializeComponent();
    }
}
