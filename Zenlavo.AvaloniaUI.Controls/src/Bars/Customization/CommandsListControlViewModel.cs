/*
 * Backs a customization list that pairs a list of categories with the commands in the selected
 * category, all taken from a ToolbarManager's Items. The constructor fills Categories and then
 * selects "All", whose setter runs UpdateItems, so both lists are filled before any binding reads
 * them. Changing SelectedCategory or CommandSearchText rebuilds Commands, and changing
 * CategorySearchText rebuilds Categories. The two clear commands only reset a search text and let
 * those setters do the rest. Each rebuild assigns a new list, so every refresh raises a change
 * notification.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public class CommandsListControlViewModel : ViewModelBase {
        [ObservableProperty]
        ToolbarManager manager;

        [ObservableProperty]
        List<string> categories;

        [ObservableProperty]
        string selectedCategory;

        [ObservableProperty]
        List<ToolbarItemCustomizationViewModel> commands;

        [ObservableProperty]
        ToolbarItemCustomizationViewModel selectedCommand;

        [ObservableProperty]
        bool categorySearchCommandVisible;

        [ObservableProperty]
        bool commandSearchCommandVisible;

        /// <summary>
        /// This category turns off the category filter in UpdateItems, and UpdateCategories appends
        /// it after the real categories.
        /// </summary>
        string AllCategoryName { get { return "All"; } }

        [ObservableProperty]
        string categorySearchText;

        [ObservableProperty]
        string commandSearchText;

        /// <summary>
        /// manager must be stored before UpdateCategories, which reads Manager.Items. The
        /// visibility flags are set through their fields, so they raise no notifications here.
        /// SelectedCategory goes through its setter, which compares against the still-null field,
        /// so UpdateItems runs and fills Commands.
        /// </summary>
        public CommandsListControlViewModel(ToolbarManager manager) {
            this.manager = manager;
            UpdateCategories();
            categorySearchCommandVisible = true;
            commandSearchCommandVisible = true;
            SelectedCategory = AllCategoryName;
        }

        /// <summary>
        /// Rebuilds Commands from Manager.Items: separators and reference items are skipped, the
        /// category filter applies unless "All" is selected, and each item is wrapped in a new
        /// ToolbarItemCustomizationViewModel and sorted by Header. The search text filter runs
        /// last, on the already sorted list.
        /// </summary>
        void UpdateItems() {
            List<ToolbarItemCustomizationViewModel> items;
            if(SelectedCategory == AllCategoryName) {
                items = Manager.Items.Where(it => !(it is ToolbarSeparatorItem) && !it.IsReference)
                    .Select(it => new ToolbarItemCustomizationViewModel(it)).OrderBy(it => it.Header)
                    .ToList();
            } else {
                items = Manager.Items.Where(it => !(it is ToolbarSeparatorItem) && it.Category == SelectedCategory && !it.IsReference)
                    .Select(item => new ToolbarItemCustomizationViewModel(item)).OrderBy(it => it.Header)
                    .ToList();
            }
            // This is a case-insensitive substring match against the precomputed HeaderLower. For
            // example, search text "Sav" becomes "sav" and keeps a header "Save As", lowered to
            // "save as". Null or empty text keeps every item.
            if(!string.IsNullOrEmpty(CommandSearchText)) {
                string st = CommandSearchText.ToLowerInvariant();
                items = items.Where(it => it.HeaderLower.Contains(st)).ToList();
            }
            Commands = items;
        }
        /// <summary>
        /// Unlike UpdateItems, this also reads separators and reference items, so a category used
        /// only by such items still appears.
        /// </summary>
        void UpdateCategories() {
            // GroupBy yields each non-empty category once, in the order its first item appears in
            // Manager.Items.
            List<string> categories = Manager.Items.Where(it => !string.IsNullOrEmpty(it.Category)).GroupBy(item => item.Category)
                .Select(g => g.Key).ToList();
            // "All" is appended after the real categories, so it comes last, and the search filter
            // applies to it like any other entry.
            categories.Add(AllCategoryName);
            if(!string.IsNullOrEmpty(CategorySearchText)) {
                string st = CategorySearchText.ToLowerInvariant();
                // For example, Edit and File plus All with search text "FI" reduce to File alone;
                // All is dropped too whenever it does not match.
                categories = categories.Where(lt => lt.ToLowerInvariant().Contains(st)).ToList();
            }
            this.Categories = categories;
        }

        /// <summary>
        /// Unless the text is already empty, the setter refreshes Commands and sets
        /// CommandSearchCommandVisible back to true.
        /// </summary>
        [DelegateCommand]
        void CommandSearchTextClear() {
            CommandSearchText = string.Empty;
        }
        [DelegateCommand]
        void CategorySearchTextClear() {
            CategorySearchText = string.Empty;
        }

        [ExcludeFromCodeCoverage]
        public ToolbarManager Manager {
            get => manager;
            // Assigning another manager only raises the notification. Categories and Commands are
            // recomputed from it the next time the category or a search text changes.
            set {
                if(!ReferenceEquals(manager, value)) {
                    manager = value;
                    OnPropertyChanged(nameof(Manager));
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public List<string> Categories {
            get => categories;
            set {
                if(!ReferenceEquals(categories, value)) {
                    categories = value;
                    OnPropertyChanged(nameof(Categories));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public string SelectedCategory {
            get => selectedCategory;
            set {
                // This is a plain string comparison, so assigning the same category again does not
                // rebuild Commands.
                if(selectedCategory != value) {
                    selectedCategory = value;
                    OnPropertyChanged(nameof(SelectedCategory));
                    OnSelectedCategoryChanged(value);
                }
            }
        }

        void OnSelectedCategoryChanged(string value) {
            UpdateItems();
        }

        [ExcludeFromCodeCoverage]
        public List<ToolbarItemCustomizationViewModel> Commands {
            get => commands;
            set {
                if(!ReferenceEquals(commands, value)) {
                    commands = value;
                    OnPropertyChanged(nameof(Commands));
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public ToolbarItemCustomizationViewModel SelectedCommand {
            get => selectedCommand;
            set {
                if(!ReferenceEquals(selectedCommand, value)) {
                    selectedCommand = value;
                    OnPropertyChanged(nameof(SelectedCommand));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public bool CategorySearchCommandVisible {
            get => categorySearchCommandVisible;
            set {
                if(!EqualityComparer<bool>.Default.Equals(categorySearchCommandVisible, value)) {
                    categorySearchCommandVisible = value;
                    OnPropertyChanged(nameof(CategorySearchCommandVisible));
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public bool CommandSearchCommandVisible {
            get => commandSearchCommandVisible;
            set {
                if(!EqualityComparer<bool>.Default.Equals(commandSearchCommandVisible, value)) {
                    commandSearchCommandVisible = value;
                    OnPropertyChanged(nameof(CommandSearchCommandVisible));
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public string CategorySearchText {
            get => categorySearchText;
            set {
                if(categorySearchText != value) {
                    categorySearchText = value;
                    OnPropertyChanged(nameof(CategorySearchText));
                    OnCategorySearchTextChanged(value);
                }
            }
        }

        void OnCategorySearchTextChanged(string value) {
            UpdateCategories();
            // The flag is true exactly while the search text is null or empty; the same rule
            // applies to the command search flag.
            CategorySearchCommandVisible = string.IsNullOrEmpty(value);
        }

        [ExcludeFromCodeCoverage]
        public string CommandSearchText {
            get => commandSearchText;
            set {
                if(commandSearchText != value) {
                    commandSearchText = value;
                    OnPropertyChanged(nameof(CommandSearchText));
                    OnCommandSearchTextChanged(value);
                }
            }
        }

        void OnCommandSearchTextChanged(string value) {
            CommandSearchCommandVisible = string.IsNullOrEmpty(value);
            UpdateItems();
        }

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IDelegateCommand CommandSearchTextClearCommand => (commandSearchTextClearCommand ?? (commandSearchTextClearCommand = new DelegateCommand(CommandSearchTextClear)));

        [ExcludeFromCodeCoverage]
        public IDelegateCommand CategorySearchTextClearCommand => (categorySearchTextClearCommand ?? (categorySearchTextClearCommand = new DelegateCommand(CategorySearchTextClear)));
        IDelegateCommand commandSearchTextClearCommand;
        IDelegateCommand categorySearchTextClearCommand;
    }
}
