/*
 * Backs a toolbar customization panel. It wraps each toolbar of a ToolbarManager in a
 * ToolbarCustomizationViewModel, and on add and delete it keeps that wrapper list and the
 * manager's own Toolbars list in step. It also exposes the selected toolbar's dock position and
 * permission flags for binding. Selecting a toolbar recomputes those flags and the enabled state
 * of the Rename and Delete commands, and changing the dock value writes straight into the selected
 * Toolbar. New and Rename only raise callbacks, while the real adding and renaming happen in
 * AddToolbar and RenameToolbar, which take the name from their caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.ObjectModel;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;

using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public class ToolbarsCustomizationControlViewModel : ViewModelBase {
        [ObservableProperty]
        ToolbarManager manager;
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(DeleteCommand))]
        [NotifyCanExecuteChangedFor(nameof(RenameCommand))]
        ToolbarCustomizationViewModel selectedToolbar;
        [ObservableProperty]
        MxToolbarDockType toolbarDock;
        [ObservableProperty]
        bool toolbarSelected;
        [ObservableProperty]
        bool isUserToolbar;
        [ObservableProperty]
        bool allowChangeLocation;

        public ObservableCollection<ToolbarCustomizationViewModel> Toolbars { get; }
        public MxToolbarDockType[] DockTypes { get; }

        /// <summary>
        /// When false, Delete removes the toolbar at once on the calling thread; when true, the
        /// removal is queued with Dispatcher.UIThread.Post.
        /// </summary>
        internal bool ShowConfirmationDialogs { get; set; } = true;
        public ToolbarsCustomizationControlViewModel(ToolbarManager manager) {
            // Fixed list of dock choices offered for the selected toolbar, in this order.
            DockTypes = new[] { MxToolbarDockType.Top, MxToolbarDockType.Bottom, MxToolbarDockType.Left, MxToolbarDockType.Right, MxToolbarDockType.Floating };
            // Assigns the field rather than Manager, so no change notification is raised during
            // construction.
            this.manager = manager;
            // Wrappers are built in the manager's order, so index i in Toolbars matches index i in
            // manager.Toolbars until either list is changed elsewhere.
            Toolbars = new ObservableCollection<ToolbarCustomizationViewModel>(manager.Toolbars.Select(t => new ToolbarCustomizationViewModel(t)));
            // Goes through the property setter, so the flags, ToolbarDock and command states start
            // from the first toolbar; with no toolbars they stay false or default.
            SelectedToolbar = Toolbars.Count > 0 ? Toolbars[0] : null;
        }
        public Window MessageOwner { get; set; }
        /// <summary>
        /// Callbacks raised by New and Rename; if a callback is unassigned, its command does
        /// nothing.
        /// </summary>
        public System.Action RequestAddNewToolbar;
        public System.Action RequestEditToolbarName;

        [DelegateCommand]
        public void New() {
            RequestAddNewToolbar?.Invoke();
        }
        [DelegateCommand(CanExecute = nameof(CanExecuteUserCommands))]
        public void Rename() {
            RequestEditToolbarName?.Invoke();
        }
        /// <summary>
        /// Rename and Delete are allowed only when a toolbar is selected and its wrapper's
        /// UserToolbar flag, captured when the wrapper was built, is true.
        /// </summary>
        bool CanExecuteUserCommands() {
            return SelectedToolbar != null && SelectedToolbar.UserToolbar;
        }

        /// <summary>
        /// Removes the toolbar from both lists so they stay parallel; SelectedToolbar is left
        /// unchanged here.
        /// </summary>
        void DeleteToolbarCore(ToolbarCustomizationViewModel vm) {
            Toolbars.Remove(vm);
            Manager.Toolbars.Remove(vm.Toolbar);
        }
        
        [DelegateCommand(CanExecute = nameof(CanExecuteUserCommands))]
        
        public void Delete() {
            if(SelectedToolbar == null) return;
            if(ShowConfirmationDialogs) {
                // The posted lambda reads SelectedToolbar when the dispatcher runs it, so the
                // toolbar removed is whichever one is selected at that moment.
                Dispatcher.UIThread.Post(() => {
                    DeleteToolbarCore(SelectedToolbar);
                });
            } else {
                DeleteToolbarCore(SelectedToolbar);
            }
        }
        
        [DelegateCommand]
        public void Reset() { }
        /// <summary>
        /// Creates a user toolbar and places it right after the selected one in both lists, or at
        /// the end when nothing is selected. Example: with the selection at index 2, the new
        /// toolbar goes to index 3 in each list and then becomes the selection.
        /// </summary>
        public void AddToolbar(string toolbarName) {
            var toolbar = new Toolbar() { ToolbarName = toolbarName, UserToolbar = true };
            var vm = new ToolbarCustomizationViewModel(toolbar);
            if(SelectedToolbar == null) {
                Manager.Toolbars.Add(toolbar);
                Toolbars.Add(vm);
            } else {
                // Each list gets its own index lookup, so the insert lands after the selected
                // toolbar in both lists even if their orders differ; if the selected Toolbar is
                // not in the manager's list, IndexOf gives -1 and the insert goes to position 0.
                var indexInManager = Manager.Toolbars.IndexOf(SelectedToolbar.Toolbar);
                var indexInCollection = Toolbars.IndexOf(SelectedToolbar);
                Manager.Toolbars.Insert(indexInManager + 1, toolbar);
                Toolbars.Insert(indexInCollection + 1, vm);
            }
            SelectedToolbar = vm;
        }
        /// <summary>
        /// Changes only the model's name; the wrapper itself raises no property change.
        /// </summary>
        public void RenameToolbar(ToolbarCustomizationViewModel vm, string newToolbarName) {
            vm.Toolbar.ToolbarName = newToolbarName;
        }
        [ExcludeFromCodeCoverage]
        public ToolbarManager Manager { get { return manager; } set { if(manager != value) { manager = value; OnPropertyChanged("Manager"); } } }
        /// <summary>
        /// Stores the new value in the field before calling OnSelectedToolbarChanged, so the
        /// derived properties read the new selection; both command states are re-queried on every
        /// change.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public ToolbarCustomizationViewModel SelectedToolbar { get { return selectedToolbar; } set { if(selectedToolbar != value) { selectedToolbar = value; OnPropertyChanged("SelectedToolbar"); DeleteCommand.NotifyCanExecuteChanged(); RenameCommand.NotifyCanExecuteChanged(); OnSelectedToolbarChanged(value); } } }
        void OnSelectedToolbarChanged(ToolbarCustomizationViewModel value) {
            ToolbarSelected = value != null;
            IsUserToolbar = value != null && value.Toolbar.UserToolbar;
            // Setting ToolbarDock runs OnToolbarDockChanged, which writes the value back into the
            // newly selected toolbar; because the value came from that same toolbar, its dock type
            // stays as it was. With no selection, ToolbarDock resets to the enum default and
            // nothing is written.
            ToolbarDock = ToolbarSelected ? SelectedToolbar.Toolbar.DockType : default(MxToolbarDockType);
            AllowChangeLocation = SelectedToolbar != null && SelectedToolbar.AllowChangeLocation;
        }
        [ExcludeFromCodeCoverage]
        public MxToolbarDockType ToolbarDock { get { return toolbarDock; } set { if(!EqualityComparer<MxToolbarDockType>.Default.Equals(toolbarDock, value)) { toolbarDock = value; OnPropertyChanged("ToolbarDock"); OnToolbarDockChanged(value); } } }
        /// <summary>
        /// Pushes a chosen dock position into the selected model toolbar immediately; this class
        /// has no separate apply step.
        /// </summary>
        void OnToolbarDockChanged(MxToolbarDockType value) {
            if(SelectedToolbar != null) {
                SelectedToolbar.Toolbar.DockType = value;
            }
        }
        [ExcludeFromCodeCoverage]
        public bool ToolbarSelected { get { return toolbarSelected; } set { if(!EqualityComparer<bool>.Default.Equals(toolbarSelected, value)) { toolbarSelected = value; OnPropertyChanged("ToolbarSelected"); } } }
        [ExcludeFromCodeCoverage]
        public bool IsUserToolbar { get { return isUserToolbar; } set { if(!EqualityComparer<bool>.Default.Equals(isUserToolbar, value)) { isUserToolbar = value; OnPropertyChanged("IsUserToolbar"); } } }
        [ExcludeFromCodeCoverage]
        public bool AllowChangeLocation { get { return allowChangeLocation; } set { if(!EqualityComparer<bool>.Default.Equals(allowChangeLocation, value)) { allowChangeLocation = value; OnPropertyChanged("AllowChangeLocation"); } } }

        /// <summary>
        /// Each command is created on first access and then cached; Rename and Delete share
        /// CanExecuteUserCommands.
        /// </summary>
        public IDelegateCommand NewCommand { [ExcludeFromCodeCoverage] get { return newCommand ?? (newCommand = new DelegateCommand(New)); } }
        public IDelegateCommand RenameCommand { [ExcludeFromCodeCoverage] get { return renameCommand ?? (renameCommand = new DelegateCommand(Rename, CanExecuteUserCommands)); } }
        public IDelegateCommand DeleteCommand { [ExcludeFromCodeCoverage] get { return deleteCommand ?? (deleteCommand = new DelegateCommand(Delete, CanExecuteUserCommands)); } }
        public IDelegateCommand ResetCommand { [ExcludeFromCodeCoverage] get { return resetCommand ?? (resetCommand = new DelegateCommand(Reset)); } }

        IDelegateCommand newCommand;
        IDelegateCommand renameCommand;
        IDelegateCommand deleteCommand;
        IDelegateCommand resetCommand;
    }
    /// <summary>
    /// Per-toolbar wrapper whose permission flags are computed once from the Toolbar in the
    /// constructor and are not recomputed if the toolbar's display mode or user flag changes later.
    /// </summary>
    public class ToolbarCustomizationViewModel : ViewModelBase {
        [ObservableProperty]
        Toolbar toolbar;
        [ObservableProperty]
        bool allowEdit;
        [ObservableProperty]
        bool allowChangeLocation;
        [ObservableProperty]
        bool userToolbar;
        [ObservableProperty]
        bool allowToggleVisibility;

        public ToolbarCustomizationViewModel(Toolbar toolbar) {
            this.toolbar = toolbar;
            // Main menu and status bar toolbars cannot be edited, and only toolbars in Default
            // display mode may change location, so a MainMenu toolbar gets both flags false.
            allowEdit = toolbar.DisplayMode != ToolbarDisplayMode.MainMenu && toolbar.DisplayMode != ToolbarDisplayMode.StatusBar;
            allowChangeLocation = toolbar.DisplayMode == ToolbarDisplayMode.Default;
            userToolbar = toolbar.UserToolbar;
            allowToggleVisibility = toolbar.GetAllowVisibilityCustomization();
        }


        [ExcludeFromCodeCoverage]
        public Toolbar Toolbar { get { return toolbar; } set { if(toolbar != value) { toolbar = value; OnPropertyChanged("Toolbar"); } } }
        [ExcludeFromCodeCoverage]
        public bool AllowEdit { get { return allowEdit; } set { if(!EqualityComparer<bool>.Default.Equals(allowEdit, value)) { allowEdit = value; OnPropertyChanged("AllowEdit"); } } }
        [ExcludeFromCodeCoverage]
        public bool AllowChangeLocation { get { return allowChangeLocation; } set { if(!EqualityComparer<bool>.Default.Equals(allowChangeLocation, value)) { allowChangeLocation = value; OnPropertyChanged("AllowChangeLocation"); } } }
        [ExcludeFromCodeCoverage]
        public bool UserToolbar { get { return userToolbar; } set { if(!EqualityComparer<bool>.Default.Equals(userToolbar, value)) { userToolbar = value; OnPropertyChanged("UserToolbar"); } } }
        [ExcludeFromCodeCoverage]
        public bool AllowToggleVisibility { get { return allowToggleVisibility; } set { if(!EqualityComparer<bool>.Default.Equals(allowToggleVisibility, value)) { allowToggleVisibility = value; OnPropertyChanged("AllowToggleVisibility"); } } }
    }

}
