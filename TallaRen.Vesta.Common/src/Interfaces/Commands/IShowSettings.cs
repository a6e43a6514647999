/*
 * Showing settings as a synchronous action paired with a can-execute check.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IShowSettings
    {
        void OnShowSettings();
        bool CanShowSettings();

    }
}
