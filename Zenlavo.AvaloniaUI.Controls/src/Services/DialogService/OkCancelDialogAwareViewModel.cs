/*
 * Dialog base with a fixed OK and Cancel pair. The buttons bind to lazily created commands that
 * close the window with an Ok or Cancel result. Subclasses override Ok, CanOk or Cancel to add
 * work or to gate the OK button.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Services;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.Services.DialogService {
    public abstract class OkCancelDialogAwareViewModel : DialogAwareViewModel {
        private IDelegateCommand<object> okCommand;
        private IDelegateCommand<object> cancelCommand;

        public OkCancelDialogAwareViewModel() : base() { }
        public OkCancelDialogAwareViewModel(string title) : base(title) { }
        /// <summary>
        /// Called during attach; reading OkCommand and CancelCommand here creates and caches the
        /// command instances the buttons keep.
        /// </summary>
        protected override DialogButtonViewModel[] CreateButtons() {
            return new DialogButtonViewModel[] {
                DialogButtonViewModel.CreateOk(OkCommand),
                DialogButtonViewModel.CreateCancel(CancelCommand)
            };
        }

        [DelegateCommand(CanExecute = nameof(CanOk))]
        public virtual void Ok(object parameter) {
            CloseWindow(DialogResult.Ok);
        }
        /// <summary>
        /// Always allows OK; overrides return false to disable the OK command for the given
        /// parameter.
        /// </summary>
        public virtual bool CanOk(object parameter) => true;

        [DelegateCommand]
        public virtual void Cancel(object parameter) {
            CloseWindow(DialogResult.Cancel);
        }

        [ExcludeFromCodeCoverage]
        public IDelegateCommand<object> OkCommand {
            get {
                return okCommand ?? (okCommand = new DelegateCommand<object>(parameter => Ok(parameter), parameter => CanOk(parameter)));
            }
        }

        [ExcludeFromCodeCoverage]
        public IDelegateCommand<object> CancelCommand {
            get {
                return cancelCommand ?? (cancelCommand = new DelegateCommand<object>(parameter => Cancel(parameter)));
            }
        }
    }
}
