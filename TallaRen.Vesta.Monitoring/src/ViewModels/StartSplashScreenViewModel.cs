namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using Avalonia.Media;
using Common.UI;
using CommunityToolkit.Mvvm.ComponentModel;

#endregion

/// <summary>
/// Represents the ViewModel for displaying a splash screen when the application is starting.
/// Inherits from ViewModelBase.
/// </summary>
public sealed partial class StartSplashScreenViewModel : ViewModelBase
{
    /// <summary>
    /// Gets or sets the copyright information.
    /// </summary>
    [ObservableProperty]
    private string copyright = "Copyright © 2021-2024 Example Corp";

    /// <summary>
    /// Gets or sets the logo image.
    /// </summary>
    [ObservableProperty]
    private IImage logo = Icons.Application.LogoVesta;

    /// <summary>
    /// Gets or sets the status message.
    /// </summary>
    [ObservableProperty]
    private string status = string.Empty;

    /// <summary>
    /// Gets or sets the subtitle of the splash screen.
    /// </summary>
    [ObservableProperty]
    private string subtitle = "0.0.1";

    /// <summary>
    /// Gets or sets the title of the splash screen.
    /// </summary>
    [ObservableProperty]
    private string title = "Poller RS-485";
}
