/*
 * A window-aware view model that also supplies the view models of its dialog buttons.
 */
using Avalonia;
using Avalonia.Controls;
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Services {
    public interface IDialogAwareViewModel : IWindowAwareViewModel {
        IEnumerable<DialogButtonViewModel> ButtonsSource { get; }
    }
}
