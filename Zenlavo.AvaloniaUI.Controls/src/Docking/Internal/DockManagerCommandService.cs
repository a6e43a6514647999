/*
 * Maps dock command types to availability checks and actions on dock items, serving both per-item
 * RelayCommands cached for registered items and parameter-driven commands exposed through
 * Commands. Every path funnels into CanExecuteCore and ExecuteCore, whose switches dispatch to
 * Can* checks and action helpers that hand the actual layout changes to DockManager. Per-item
 * commands exist only after RegisterItem, are built lazily by GetOrCreateCommand, and are
 * refreshed through UpdateCommand. Parameter-driven commands accept a single DockItemBase or an
 * enumerable of them, and enumerables support only Close. Several checks and actions widen a pane
 * to its tabbed or auto-hide parent depending on DockManager's CloseOnlyActivePane and
 * AutoHideOnlyActivePane flags.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockManagerCommandService : DockManagerServiceBase {
        /// <summary>
        /// Cache keyed by item, then by command type; an item must be registered before
        /// GetOrCreateCommand will build or return anything for it.
        /// </summary>
        readonly Dictionary<DockItemBase, Dictionary<DockManagerCommandType, IRelayCommand>> commands = new Dictionary<DockItemBase, Dictionary<DockManagerCommandType, IRelayCommand>>();

        public DockManagerCommandService(DockManager dockManager) : base(dockManager) {
            // The factory handed to DockManagerCommands comes from this service, so those commands
            // run through the same CanExecute and Execute logic as the per-item ones.
            Commands = new DockManagerCommands(CreateCommand);
        }

        public DockManagerCommands Commands { get; }

        /// <summary>
        /// A null item reports unavailable, so bound controls are disabled rather than throwing.
        /// </summary>
        public bool CanExecute(DockItemBase dockItem, DockManagerCommandType commandType) {
            if(dockItem == null)
                return false;
            return CanExecuteCore(dockItem, commandType);
        }

        /// <summary>
        /// A null item counts as handled and returns true; otherwise the result is ExecuteCore's,
        /// which is Close's outcome for Close and true for other handled types.
        /// </summary>
        public bool Execute(DockItemBase dockItem, DockManagerCommandType commandType) {
            if(dockItem == null)
                return true;
            return ExecuteCore(dockItem, commandType);
        }

        /// <summary>
        /// With raiseCanExecute true the availability check runs first, e.g. Close on a pane whose
        /// AllowClose is false returns false without closing; with it false the action runs
        /// unchecked.
        /// </summary>
        public bool Execute(DockItemBase dockItem, DockManagerCommandType commandType, bool raiseCanExecute) {
            if(dockItem == null)
                return true;
            if(!raiseCanExecute || CanExecute(dockItem, commandType))
                return Execute(dockItem, commandType);
            return false;
        }

        /// <summary>
        /// Registering twice keeps the already cached commands instead of replacing them.
        /// </summary>
        public void RegisterItem(DockItemBase item) {
            if(!commands.TryGetValue(item, out _))
                commands[item] = new Dictionary<DockManagerCommandType, IRelayCommand>();
        }
        /// <summary>
        /// After removal, GetOrCreateCommand returns null for this item until it is registered
        /// again.
        /// </summary>
        public void UnregisterItem(DockItemBase item) {
            if(commands.ContainsKey(item))
                commands.Remove(item);
        }

        /// <summary>
        /// Repeated calls for the same item and type return the same instance, so all bindings
        /// share one command; an unregistered item yields null.
        /// </summary>
        public ICommand GetOrCreateCommand(DockItemBase item, DockManagerCommandType commandType) {
            IRelayCommand command = null;
            if(commands.TryGetValue(item, out var dict)) {
                if(!dict.TryGetValue(commandType, out command)) {
                    command = CreateCommand(item, commandType);
                    dict[commandType] = command;
                }
            }
            return command;
        }

        /// <summary>
        /// Raises CanExecuteChanged only on commands already created for the item, so bound UI
        /// re-queries availability after a layout change.
        /// </summary>
        public void UpdateCommand(DockItemBase item) {
            if(commands.TryGetValue(item, out var commandDict)) 
                commandDict.ForEach(x => x.Value.NotifyCanExecuteChanged());
        }

        /// <summary>
        /// The closures capture the item and type; the bool returned by Execute is discarded.
        /// </summary>
        IRelayCommand CreateCommand(DockItemBase item, DockManagerCommandType commandType) {
            return new RelayCommand(
                () => Execute(item, commandType),
                () => CanExecute(item, commandType));
        }

        /// <summary>
        /// The target is read from the command parameter at invocation time rather than fixed at
        /// creation.
        /// </summary>
        ICommand CreateCommand(DockManagerCommandType commandType) {
            return new RelayCommand<object>(x => Execute(x, commandType), x => CanExecute(x, commandType));
        }

        /// <summary>
        /// A parameter that is neither a dock item nor a collection of dock items is ignored.
        /// </summary>
        void Execute(object param, DockManagerCommandType commandType) {
            if(param is DockItemBase item)
                Execute(item, commandType);
            else if(param is IEnumerable<DockItemBase> items)
                Execute(items, commandType);
        }
        /// <summary>
        /// Only Close acts on a collection; other types do nothing, matching the collection
        /// CanExecute returning false for them.
        /// </summary>
        void Execute(IEnumerable<DockItemBase> items, DockManagerCommandType commandType) {
            if(commandType == DockManagerCommandType.Close)
                Close(items);
        }
        bool CanExecute(object param, DockManagerCommandType commandType) {
            if(param is DockItemBase item)
                return CanExecute(item, commandType);
            if(param is IEnumerable<DockItemBase> items)
                return CanExecute(items, commandType);
            return false;
        }
        /// <summary>
        /// Close on a collection is enabled when at least one item can close; an empty collection
        /// gives false.
        /// </summary>
        bool CanExecute(IEnumerable<DockItemBase> items, DockManagerCommandType commandType) {
            if(commandType == DockManagerCommandType.Close)
                return items.Any(x => this.CanExecuteCore(x, commandType));
            return false;
        }
        /// <summary>
        /// Types without a case below report available, while ExecuteCore throws
        /// NotImplementedException for any type it has no case for.
        /// </summary>
        bool CanExecuteCore(DockItemBase item, DockManagerCommandType commandType) {
            switch(commandType) {
                case DockManagerCommandType.Close:
                    return CanClose(item);
                case DockManagerCommandType.CloseAllButThis:
                    return CanCloseAllButThis(item);
                case DockManagerCommandType.CloseAllTabs:
                    return CanCloseAllTabs(item);
                case DockManagerCommandType.CloseAllDocuments:
                    return CanCloseAllDocuments(item);
                case DockManagerCommandType.ToggleMaximize:
                    return CanToggleMaximize(item);
                case DockManagerCommandType.Maximize:
                    return CanMaximize(item);
                case DockManagerCommandType.Minimize:
                    return CanMinimize(item);
                case DockManagerCommandType.Restore:
                    return CanRestore(item);
                case DockManagerCommandType.ToggleAutoHide:
                    return CanToggleAutoHide(item);
                case DockManagerCommandType.Pin:
                    return CanPin(item);
                case DockManagerCommandType.Unpin:
                    return CanUnpin(item);
                case DockManagerCommandType.Expand:
                    return CanExpand(item);
                case DockManagerCommandType.Dock:
                    return CanDock(item);
                case DockManagerCommandType.Float:
                    return CanFloat(item);
                case DockManagerCommandType.FloatAll:
                    return CanFloatAll(item);
                case DockManagerCommandType.NewHorizontalDocumentGroup:
                    return CanCreateNewDocumentGroup(item, true);
                case DockManagerCommandType.NewVerticalDocumentGroup:
                    return CanCreateNewDocumentGroup(item, false);
                case DockManagerCommandType.MoveToNextDocumentGroup:
                    return CanMoveToDocumentGroup(item, true);
                case DockManagerCommandType.MoveToPreviousDocumentGroup:
                    return CanMoveToDocumentGroup(item, false);
            }
            return true;
        }
        /// <summary>
        /// Close returns DockManager's or the pane command's outcome; every other handled type
        /// returns true once its action runs.
        /// </summary>
        bool ExecuteCore(DockItemBase item, DockManagerCommandType commandType) {
            switch(commandType) {
                case DockManagerCommandType.ToggleAutoHide:
                    ToggleAutoHide(item);
                    break;
                case DockManagerCommandType.Pin:
                    Pin(item);
                    break;
                case DockManagerCommandType.Unpin:
                    Unpin(item);
                    break;
                case DockManagerCommandType.Close:
                    return Close(item);
                case DockManagerCommandType.CloseAllButThis:
                    CloseAllButThis(item);
                    break;
                case DockManagerCommandType.CloseAllTabs:
                    CloseAllTabs(item);
                    break;
                case DockManagerCommandType.CloseAllDocuments:
                    CloseAllDocuments(item);
                    break;
                case DockManagerCommandType.Float:
                    Float(item);
                    break;
                case DockManagerCommandType.FloatAll:
                    FloatAll(item);
                    break;
                case DockManagerCommandType.Dock:
                    Dock(item);
                    break;
                case DockManagerCommandType.ToggleMaximize:
                    ToggleMaximize(item);
                    break;
                case DockManagerCommandType.Maximize:
                    Maximize(item);
                    break;
                case DockManagerCommandType.Minimize:
                    Minimize(item);
                    break;
                case DockManagerCommandType.Restore:
                    Restore(item);
                    break;
                case DockManagerCommandType.Expand:
                    Expand(item);
                    break;
                case DockManagerCommandType.NewHorizontalDocumentGroup:
                    CreateNewDocumentGroup(item, true);
                    break;
                case DockManagerCommandType.NewVerticalDocumentGroup:
                    CreateNewDocumentGroup(item, false);
                    break;
                case DockManagerCommandType.MoveToNextDocumentGroup:
                    MoveToDocumentGroup(item, true);
                    break;
                case DockManagerCommandType.MoveToPreviousDocumentGroup:
                    MoveToDocumentGroup(item, false);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
            return true;
        }

        /// <summary>
        /// When CloseOnlyActivePane is false, a pane inside a non-document tabbed group is checked
        /// as its whole group, since Close widens to that group too.
        /// </summary>
        bool CanClose(DockItemBase item) {
            if(item.DockParent is TabbedGroup tabbedGroup && tabbedGroup is not DocumentGroup && !DockManager.CloseOnlyActivePane)
                item = item.DockParent;
  
            // A null CloseCommand counts as allowed because the null-conditional call yields null,
            // which is not false; a group with no nested panes passes because All is true on
            // empty.
            if(item is DockGroup group)
                return group.GetNestedItems<DockPane>().All(x => x.AllowClose && x.CloseCommand?.CanExecute(x.CloseCommandParameter) != false);

            if(item is DockPane pane)
                return pane.AllowClose && pane.CloseCommand?.CanExecute(pane.CloseCommandParameter) != false;
            
            // Items that are neither groups nor panes are treated as closable.
            return true;
        }
        /// <summary>
        /// True when at least one other pane under the document host root can close; the item
        /// itself is excluded by reference.
        /// </summary>
        bool CanCloseAllButThis(DockItemBase item) {
            if(item.IsInDocumentHost()) {
                var root = item.GetDocumentHostRoot();
                if(root != null && root.GetNestedItems<DockPane>().Where(x => x != item).Any(x => CanClose(x)))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Available either to maximize a normal or minimized float window or to restore one that
        /// is already maximized.
        /// </summary>
        bool CanToggleMaximize(DockItemBase item) {
            return CanMaximize(item) || (item.GetRoot() is FloatGroup floatGroup && floatGroup.WindowState == Avalonia.Controls.WindowState.Maximized && CanRestore(item));
        }
        /// <summary>
        /// Needs a floating root (or a tab of one), a window not already maximized, and every
        /// nested pane allowing maximize.
        /// </summary>
        bool CanMaximize(DockItemBase item) {
            if(!IsFloatingRootItem(item))
                return false;
            if(item.GetRoot() is FloatGroup floatGroup && floatGroup.WindowState != Avalonia.Controls.WindowState.Maximized) 
                return floatGroup.GetNestedItems<DockPane>().All(x => x.AllowMaximize);
            return false;
        }
        bool CanMinimize(DockItemBase item) {
            if(!IsFloatingRootItem(item))
                return false;
            if(item.GetRoot() is FloatGroup floatGroup && floatGroup.WindowState != Avalonia.Controls.WindowState.Minimized) 
                return floatGroup.GetNestedItems<DockPane>().All(x => x.AllowMinimize);
            return false;
        }
        /// <summary>
        /// Enabled whenever the float window is maximized or minimized, i.e. not Normal.
        /// </summary>
        bool CanRestore(DockItemBase item) {
            if(!IsFloatingRootItem(item))
                return false;
            if(item.GetRoot() is FloatGroup floatGroup)
                return floatGroup.WindowState != Avalonia.Controls.WindowState.Normal;
            return false;
        }
        bool CanToggleAutoHide(DockItemBase item) {
            return item.IsAutoHidden() || CanUnpin(item);
        }
        bool CanPin(DockItemBase item) {
            return item.IsAutoHidden();
        }
        /// <summary>
        /// Rejects non-panes, document panes, panes not allowing auto-hide, and panes already
        /// auto-hidden or floating.
        /// </summary>
        bool CanUnpin(DockItemBase item) {
            if(item is not DockPane pane || !pane.AllowAutoHide || pane is DocumentPane || pane.IsAutoHidden() || pane.IsFloating())
                return false;
            // Unpin hides the whole tabbed group in this mode, so every sibling must allow
            // auto-hide.
            if(pane.DockParent is TabbedGroup tabbedGroup && !DockManager.AutoHideOnlyActivePane)
                return tabbedGroup.GetNestedItems<DockPane>().All(x => x.AllowAutoHide);
            return true;
        }
        bool CanExpand(DockItemBase item) {
            return item.IsAutoHidden();
        }
        bool CanDock(DockItemBase item) {
            return item.IsAutoHidden() || item.IsFloating();
        }
        bool CanFloat(DockItemBase item) {
            return DockOperationHelper.CanFloat(item);
        }

        /// <summary>
        /// The parent must keep more than one visible item so splitting one off cannot empty it.
        /// </summary>
        bool CanCreateNewDocumentGroup(DockItemBase item, bool isHorizontal) {
            if(item.IsInDocumentHost() && item.DockParent.VisibleItems.Count > 1) {
                var root = item.GetDocumentHostRoot();
                if(root == item.DockParent)
                    return true;
                // Passes when no visible panes exist outside the parent, when the root's
                // orientation suits the split (horizontal needs a Vertical root, vertical a
                // Horizontal one), or when free document layout is allowed.
                if(!root.GetNestedItems<DockPane>().Except(item.DockParent.Items).Where(x => x.ActualIsVisible).Any() || root.Orientation == (isHorizontal ? Orientation.Vertical : Orientation.Horizontal) || DockManager.AllowFreeDocumentLayout)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// With visible groups [A, B, C] and parent B, next finds C and previous finds A; with
        /// parent A, previous is false.
        /// </summary>
        bool CanMoveToDocumentGroup(DockItemBase item, bool next) {
            if(item.IsInDocumentHost()) {
                var root = item.GetDocumentHostRoot();
                if(root != null && root != item.DockParent) {
                    var documentGroups = root.GetNestedVisibleItems<DocumentGroup>();
                    return next ? documentGroups.SkipWhile(x => x != item.DockParent).Skip(1).Any() : documentGroups.TakeWhile(x => x != item.DockParent).Any();
                }
            }
            return false;
        }

        void ToggleAutoHide(DockItemBase item) {
            if(item.IsAutoHidden())
                Pin(item);
            else 
                Unpin(item);
        }
        /// <summary>
        /// With AutoHideOnlyActivePane false, a pane in an auto-hide group docks the whole group
        /// back.
        /// </summary>
        void Pin(DockItemBase item) {
            if(item.DockParent is AutoHideGroup && !DockManager.AutoHideOnlyActivePane)
                item = item.DockParent;
            DockManager.Dock(item);
        }
        /// <summary>
        /// With AutoHideOnlyActivePane false, a tabbed pane auto-hides its entire tabbed group.
        /// </summary>
        void Unpin(DockItemBase item) {
            if(item.DockParent is TabbedGroup && !DockManager.AutoHideOnlyActivePane)
                item = item.DockParent;
            DockManager.AutoHide(item);
        }
        /// <summary>
        /// Uses the same widening as CanClose so the check and the action agree on the target.
        /// </summary>
        bool Close(DockItemBase item) {
            if(item.DockParent is TabbedGroup tabbedGroup && tabbedGroup is not DocumentGroup && !DockManager.CloseOnlyActivePane)
                item = item.DockParent;

            // A pane with its own CloseCommand hands closing entirely to it; DockManager.Close is
            // not called and true is returned.
            if(item is DockPane pane && pane.CloseCommand != null) {
                pane.CloseCommand.Execute(pane.CloseCommandParameter);
                return true;
            }
            // For a group, each nested pane's CloseCommand runs before DockManager removes the
            // group.
            if(item is DockGroup group)
                group.GetNestedItems<DockPane>().ForEach(x => x.CloseCommand?.Execute(x.CloseCommandParameter));
            return DockManager.Close(item);
        }
        void CloseAllButThis(DockItemBase item) {
            if(item.IsInDocumentHost()) {
                var root = item.GetDocumentHostRoot();
                if(root != null) {
                    // Materialized with ToList before closing, because closing changes the layout
                    // tree being enumerated.
                    var itemsToClose = root.GetNestedItems<DockPane>().Where(x => x != item).Where(x => CanClose(x)).ToList();
                    Close(itemsToClose);
                }
            }
        }
        void Float(DockItemBase item) {
            DockManager.Float(item);
        }
        void Dock(DockItemBase item) {
            DockManager.Dock(item);
        }
        /// <summary>
        /// Items outside a float window have no window state to change and are ignored.
        /// </summary>
        void ToggleMaximize(DockItemBase item) {
            (item.GetRoot() as FloatGroup)?.ToggleWindowState();
        }
        void Maximize(DockItemBase item) {
            if(item.GetRoot() is FloatGroup floatGroup)
                floatGroup.WindowState = Avalonia.Controls.WindowState.Maximized;
        }
        void Minimize(DockItemBase item) {
            if(item.GetRoot() is FloatGroup floatGroup)
                floatGroup.WindowState = Avalonia.Controls.WindowState.Minimized;
        }
        void Restore(DockItemBase item) {
            if(item.GetRoot() is FloatGroup floatGroup)
                floatGroup.WindowState = Avalonia.Controls.WindowState.Normal;
        }
        void Expand(DockItemBase item) {
            if(item is DockPane pane)
                DockManager.ExpandAutoHidePanel(pane);
        }
        /// <summary>
        /// Horizontal docks the item on top of its current group, vertical docks it to the right.
        /// </summary>
        void CreateNewDocumentGroup(DockItemBase item, bool isHorizontal) {
            if(item.IsInDocumentHost())
                DockManager.DockAsDocumentHost(item, item.DockParent, isHorizontal ? DockType.Top : DockType.Right);
        }
        /// <summary>
        /// Fills the item into the neighbouring visible group: the first after the parent for next,
        /// the last before it for previous, e.g. [A, B, C] with parent B moves to C or A.
        /// </summary>
        void MoveToDocumentGroup(DockItemBase item, bool next) {
            if(item.IsInDocumentHost()) {
                var root = item.GetDocumentHostRoot();
                if(root != null && root != item.DockParent) {
                    var documentGroups = root.GetNestedVisibleItems<DocumentGroup>();
                    var nextGroupToDock = next ? documentGroups.SkipWhile(x => x != item.DockParent).Skip(1).FirstOrDefault() : documentGroups.TakeWhile(x => x != item.DockParent).LastOrDefault();
                    if(nextGroupToDock != null)
                        DockManager.Dock(item, nextGroupToDock, DockType.Fill);
                }
            }
        }


        /// <summary>
        /// True for a floating root, or for a tab whose non-document tabbed parent is itself the
        /// floating root.
        /// </summary>
        bool IsFloatingRootItem(DockItemBase item) {
            if(!item.IsFloatingRoot())
                return item.DockParent is TabbedGroup tabbedGroup && tabbedGroup is not DocumentGroup && item.DockParent.IsFloatingRoot();
            return true;
        }
        /// <summary>
        /// Scans every DocumentGroup known to DockManager, not only the item's host, and only their
        /// direct pane children.
        /// </summary>
        bool CanCloseAllTabs(DockItemBase item) {
            return item.IsInDocumentHost()
                && DockManager.GetItems().OfType<DocumentGroup>().Any(x => x.Items.OfType<DockPane>().Any(x => CanClose(x)));
        }
        void CloseAllTabs(DockItemBase item) {
            if(item.IsInDocumentHost()) {
                var itemsToClose = DockManager.GetItems().OfType<DocumentGroup>().SelectMany(x => x.Items.OfType<DockPane>()).Where(x => CanClose(x)).ToList();
                Close(itemsToClose);
            }
        }
        /// <summary>
        /// Accepts the DocumentGroup itself or a direct child of one; the group needs more than one
        /// visible item and at least one floatable visible pane.
        /// </summary>
        bool CanFloatAll(DockItemBase item) {
            if(item.IsInDocumentHost() && !item.IsFloating()) {
                var documentGroup = item as DocumentGroup ?? item.DockParent as DocumentGroup;
                if(documentGroup != null)
                    return documentGroup.VisibleItems.Count > 1 && documentGroup.GetNestedVisibleItems<DockPane>().Any(x => CanFloat(x));
            }
            return false;
        }
        /// <summary>
        /// Requires a resolvable document host before floating the whole document group.
        /// </summary>
        void FloatAll(DockItemBase item) {
            if(item.IsInDocumentHost() && item.GetDocumentHost() != null) {
                var documentGroup = item as DocumentGroup ?? item.DockParent as DocumentGroup;
                if(documentGroup != null) {
                    DockManager.FloatAll(documentGroup);
                }
            }
        }
        /// <summary>
        /// Considers every DocumentPane DockManager reports, regardless of which group holds it.
        /// </summary>
        bool CanCloseAllDocuments(DockItemBase item) {
            return item.IsInDocumentHost() && DockManager.GetItems().OfType<DocumentPane>().Any(x => CanClose(x));
        }
        void CloseAllDocuments(DockItemBase item) {
            if(item.IsInDocumentHost()) {
                var itemsToClose = DockManager.GetItems().OfType<DocumentPane>().Where(x => CanClose(x)).ToList();
                Close(itemsToClose);
            }
        }
        /// <summary>
        /// BeginUpdate batches the closes into one update, ended when the using block disposes it;
        /// each item goes through single-item Close, widening included.
        /// </summary>
        void Close(IEnumerable<DockItemBase> items) {
            using(DockManager.BeginUpdate(true)) {
                items.ForEach(x => Close(x));
            }
        }
    }
}
