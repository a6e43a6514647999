/*
 * Copy, cut, cancel-copying and paste commands, each with an action, a can-execute check and a
 * visibility flag, so a command can be hidden rather than only disabled.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ICopyPasteElement
    {
        void OnCopyElementCommandExecuted();
        bool CanCopyElementViewCommandExecute();
        bool CopyElementVisible { get; }

        void OnCutElementCommandExecuted();
        bool CanCutElementViewCommandExecute();
        bool CutElementVisible { get; }

        void OnCancelCopyingElementCommandExecuted();
        bool CanCancelCopyingElementCommandExecute();
        bool CancelElementVisible { get;}

        void OnPasteElementCommandExecuted();
        bool CanPasteElementViewCommandExecute();
        bool PasteElementVisible { get;}
    }
}
