/*
 * Shows a dialog for a dialog-aware view model and returns its DialogResult.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Services {
    public interface IDialogService {
        DialogResult ShowDialog<T>(T viewModel, string caption = null) where T : IDialogAwareViewModel;
    }
}
