/*
 * Hiding: a settable IsHidden flag, a read-only HideString and a command.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IHideElement
    {
        string HideString { get; }
        bool IsHidden { get; set; }
        void OnHideElementCommandExecuted();
    }
}
