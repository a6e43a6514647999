/*
 * Base for dialog view models that supply their own button row: when a window attaches, the
 * buttons from CreateButtons are published through ButtonsSource, and a lazily cached close
 * command ends the dialog with a Cancel result.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.Services.DialogService {
    public abstract class DialogAwareViewModel : WindowAwareViewModel, IDialogAwareViewModel, IWindowAwareViewModel {
        [ObservableProperty]
        IEnumerable<DialogButtonViewModel> buttonsSource;

        private IDelegateCommand closeDialogCommand;

        
        protected DialogAwareViewModel() {
        }
        protected DialogAwareViewModel(string title) :base(title) {
        }

        [DelegateCommand]
        public void CloseDialog() {
            CloseWindow(DialogResult.Cancel);
        }
        /// <summary>
        /// Override to supply buttons; the default is an empty array, so the dialog shows none.
        /// </summary>
        protected virtual DialogButtonViewModel[] CreateButtons() => System.Array.Empty<DialogButtonViewModel>();
        protected override void AttachCore() {
            base.AttachCore();
            // Runs on every attach, after the base setup; a new array returned here passes the
            // reference check and raises a ButtonsSource change.
            ButtonsSource = CreateButtons();
        }

        [ExcludeFromCodeCoverage]
        public IEnumerable<DialogButtonViewModel> ButtonsSource {
            get {
                return buttonsSource;
            }
            set {
                if (!System.Object.ReferenceEquals(buttonsSource, value)) {
                    buttonsSource = value;
                    OnPropertyChanged("ButtonsSource");
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public IDelegateCommand CloseDialogCommand {
            get {
                return closeDialogCommand ?? (closeDialogCommand = new DelegateCommand(CloseDialog));
            }
        }
    }
}
