using Avalonia;
using Avalonia.Controls;

namespace SOLBELIA.Views;

/// <summary>
/// Shown while the program checks the hardware key and finds its devices.
/// </summary>
public partial class SplashScreenWindow : Window
{
    public static readonly StyledProperty<string> NameComplexProperty =
        AvaloniaProperty.Register<SplashScreenWindow, string>(nameof(NameComplex), "");

    /// <summary>
    /// Name of the complex, shown in large type.
    /// </summary>
    public string NameComplex
    {
        get => GetValue(NameComplexProperty);
        set => SetValue(NameComplexProperty, value);
    }

    public SplashScreenWindow()
    {
        InitializeComponent();
    }
}
