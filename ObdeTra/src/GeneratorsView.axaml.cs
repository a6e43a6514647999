/*
 * Declares an Avalonia user control whose XAML layout is loaded in the constructor and which
 * exposes two boolean styled properties that can be set from markup, styles or bindings.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SyvaRa.Editors;
namespace ObdeTra;

public partial class GeneratorsView:UserControl
{
    /// <summary>
    /// Registered without a default value, so it reads false until set.
    /// </summary>
    public static readonly StyledProperty<bool> IsVisibleDelayProperty =
        AvaloniaProperty.Register<GeneratorsView, bool>(nameof(IsVisibleDelay));
    public bool IsVisibleDelay
    {
        get => GetValue(IsVisibleDelayProperty);
        set =>SetValue(IsVisibleDelayProperty, value);
    }
    /// <summary>
    /// Unlike IsVisibleDelay, this one is registered with a default of true.
    /// </summary>
    public static readonly StyledProperty<bool> IsVisibleSynchronizationFrequencyProperty =
        AvaloniaProperty.Register<GeneratorsView, bool>(nameof(IsVisibleSynchronizationFrequency),true);
    public bool IsVisibleSynchronizationFrequency
    {
        get => GetValue(IsVisibleSynchronizationFrequencyProperty);
        set =>SetValue(IsVisibleSynchronizationFrequencyProperty, value);
    }
    public GeneratorsView()
    {
        InitializeComponent();
    }
}
