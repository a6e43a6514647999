/*
 * Copy and paste of an element's settings as action and can-execute pairs.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ICopyPasteSettingsElement
    {
        void OnCopySettingsElementCommandExecuted();
        bool CanCopySettingsElementViewCommandExecute();

        void OnPasteSettingsElementCommandExecuted();
        bool CanPasteSettingsElementCommandExecute();
    }

    public interface ICopyPasteSettingsElement<T> : ICopyPasteSettingsElement
    {
        /// <summary>
        /// Settable through the interface, so callers as well as implementers can replace the value
        /// of type T.
        /// </summary>
        public T CopyElement { get;set; }
    }
}
