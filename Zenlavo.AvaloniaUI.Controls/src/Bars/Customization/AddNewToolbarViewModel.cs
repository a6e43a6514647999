/*
 * Backs a dialog for naming a new toolbar. The view binds ToolbarName and NameValidationInfo and
 * invokes OkCommand or CancelCommand, and the owner listens for RequestOk and RequestCancel. Ok
 * raises RequestOk only when the name is non-empty; otherwise it sets a validation message and
 * raises nothing, so the dialog stays open.
 */
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public class AddNewToolbarViewModel : ViewModelBase {
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(OkCommand))]
        string toolbarName;

        [ObservableProperty]
        ValidationInfo nameValidationInfo;

        public event Action RequestOk;
        public event Action RequestCancel;

        [ExcludeFromCodeCoverage]
        public string ToolbarName {
            get { return toolbarName; }
            set {
                // Skipping equal values avoids redundant change notifications and command
                // re-queries.
                if(toolbarName != value) {
                    toolbarName = value;
                    OnPropertyChanged(nameof(ToolbarName));
                    OkCommand.NotifyCanExecuteChanged();
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public ValidationInfo NameValidationInfo {
            get { return nameValidationInfo; }
            set {
                if(nameValidationInfo != value) {
                    nameValidationInfo = value;
                    OnPropertyChanged(nameof(NameValidationInfo));
                }
            }
        }

        [DelegateCommand]
        public void Ok() {
            // Both null and empty names fail here, but a name made only of spaces passes.
            if(string.IsNullOrEmpty(ToolbarName)) {
                NameValidationInfo = new ValidationInfo(Resources.ToolbarNameValidationText);
                return;
            }
            // Clearing the message before raising RequestOk removes any error left from an earlier
            // failed attempt.
            NameValidationInfo = null;
            RequestOk?.Invoke();
        }

        [DelegateCommand]
        public void Cancel() {
            RequestCancel?.Invoke();
        }

        IDelegateCommand okCommand;
        [ExcludeFromCodeCoverage]
        public IDelegateCommand OkCommand {
            // The command is created on first read and then reused, so bindings and the
            // NotifyCanExecuteChanged call in the ToolbarName setter all reach the same instance.
            get { return okCommand ?? (okCommand = new DelegateCommand(Ok)); }
        }

        IDelegateCommand cancelCommand;
        [ExcludeFromCodeCoverage]
        public IDelegateCommand CancelCommand {
            get { return cancelCommand ?? (cancelCommand = new DelegateCommand(Cancel)); }
        }
    }
}
