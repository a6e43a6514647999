/*
 * Shows a window for a window-aware view model, with an optional caption.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services.DialogService {
    public interface IWindowService {
        void Show<T>(T viewModel, string caption = null) where T : IWindowAwareViewModel;
    }
}
