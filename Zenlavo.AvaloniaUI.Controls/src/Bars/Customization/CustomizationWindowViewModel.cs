/*
 * Root view model of a customization window. The constructor creates the toolbar customization and
 * command list child view models around the same ToolbarManager, so both work on one set of items.
 * Each setter stores a new instance and raises its notification.
 */
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public class CustomizationWindowViewModel : ViewModelBase {
        [ObservableProperty]
        ToolbarManager manager;

        [ObservableProperty]
        ToolbarsCustomizationControlViewModel toolbarsViewModel;

        [ObservableProperty]
        CommandsListControlViewModel commandsViewModel;

        /// <summary>
        /// Fields are assigned directly, so construction raises no notifications.
        /// CommandsListControlViewModel fills its own lists in its constructor.
        /// </summary>
        public CustomizationWindowViewModel(ToolbarManager manager) {
            this.manager = manager;
            toolbarsViewModel = new ToolbarsCustomizationControlViewModel(manager);
            commandsViewModel = new CommandsListControlViewModel(manager);
        }

        [ExcludeFromCodeCoverage]
        public ToolbarManager Manager {
            get => manager;
            // MemberNotNull tells nullable analysis that the field holds a value once the setter
            // returns.
            [MemberNotNull(nameof(manager))]
            set {
                // Replacing Manager keeps the existing child view models, which still refer to the
                // previous manager.
                if(!ReferenceEquals(manager, value)) {
                    manager = value;
                    OnPropertyChanged(nameof(Manager));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public ToolbarsCustomizationControlViewModel ToolbarsViewModel {
            get => toolbarsViewModel;
            [MemberNotNull(nameof(toolbarsViewModel))]
            set {
                if(!ReferenceEquals(toolbarsViewModel, value)) {
                    toolbarsViewModel = value;
                    OnPropertyChanged(nameof(ToolbarsViewModel));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public CommandsListControlViewModel CommandsViewModel {
            get => commandsViewModel;
            [MemberNotNull(nameof(commandsViewModel))]
            set {
                if(!ReferenceEquals(commandsViewModel, value)) {
                    commandsViewModel = value;
                    OnPropertyChanged(nameof(CommandsViewModel));
                }
            }
        }
    }
}
