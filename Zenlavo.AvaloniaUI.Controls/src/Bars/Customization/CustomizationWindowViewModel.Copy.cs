/*
 * Keeps one toolbar manager and builds both child view models from it, exposing all three as
 * observable properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization;

public partial class CustomizationWindowViewModel : ObservableObject {
    [ObservableProperty] ToolbarManager manager;
    [ObservableProperty] ToolbarsCustomizationControlViewModel toolbarsViewModel;
    [ObservableProperty] CommandsListControlViewModel commandsViewModel;
    public CustomizationWindowViewModel(ToolbarManager manager) {
        // Assigning the fields rather than the generated properties raises no change notifications
        // during construction.
        this.manager = manager;
        toolbarsViewModel = new ToolbarsCustomizationControlViewModel(manager);
        commandsViewModel = new CommandsListControlViewModel(manager);
    }
}
