/*
 * Exposes observable IsVisible and NeedCancel flags for a splash screen, and the methods only set
 * those flags.
 */
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed partial class SplashScreenService : ObservableObject, ISplashScreenService
{
    [ObservableProperty]
    private bool isVisible;

    [ObservableProperty]
    private bool needCancel;

    public void ShowSplashScreen()
    {
        IsVisible = true;
        NeedCancel = false;
    }

    public void HideSplashScreen()
    {
        IsVisible = false;
        NeedCancel = false;
    }

    public void CancelOperation()
    {
        // HideSplashScreen resets NeedCancel, so listeners see true briefly and the call ends with
        // both flags false.
        NeedCancel = true;
        HideSplashScreen();
    }
}
