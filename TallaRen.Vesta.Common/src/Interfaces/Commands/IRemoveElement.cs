/*
 * Remove command: a can-execute check, the action and a read-only RemoveString text.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IRemoveElement
    {
        bool CanRemoveElementViewCommandExecute();
        void OnShowRemoveElementCommandExecuted();
        string RemoveString { get;}
    }
}
