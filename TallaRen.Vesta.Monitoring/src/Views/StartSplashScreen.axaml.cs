using Avalonia.Controls;

namespace TallaRen.Vesta.Monitoring.Views;

/// <summary>
/// Shown while the program starts (Monitoring and the Configurator); its DataContext is a
/// StartSplashScreenViewModel.
/// </summary>
public sealed partial class StartSplashScreen : Window
{
    public StartSplashScreen()
    {
        InitializeComponent();
    }
}
