/*
 * Contract for showing and hiding a splash screen and for cancelling an operation.
 */
namespace TallaRen.Vesta.Common.UI.Services.Interfaces
{
    public interface ISplashScreenService
    {
        void ShowSplashScreen();
        void HideSplashScreen();
        void CancelOperation();
    }
}
