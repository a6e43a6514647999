/*
 * Turns pointer input on dock items into docking actions. A left press activates the pane under
 * the pointer and collapses other auto-hide panels. A left double-click maximizes, floats or docks
 * the item, and a middle click on a tab header closes it. A context menu for the item is built
 * each time it opens, and every action runs through DockManager.CommandService or
 * DockManager.Commands with the item as target. The pointer handler calls these Process and
 * PreProcess methods, and a false result lets the drag service see the same event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.VisualTree;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DockManagerInteractionService : DockManagerServiceBase {
    /// <summary>
    /// Checked by ProcessDragSourcePointerPressed so that a press arriving while ProcessDoubleClick
    /// holds this lock is not handled as another double-click.
    /// </summary>
    readonly Locker pressedLocker = new Locker();
    readonly Locker preProcessLocker = new Locker();
    /// <summary>
    /// Set by every press and cleared by every release, so the middle-click close only acts on a
    /// release that follows a press seen here.
    /// </summary>
    bool isPointerPressed;

    public DockManagerInteractionService(DockManager dockManager) : base(dockManager) {
    }

    /// <summary>
    /// Reports preProcessLocker, which PreProcessMouseEvents holds for its whole body.
    /// </summary>
    public bool IsInEvent => preProcessLocker;

    /// <summary>
    /// Always returns false, so ProcessMouseEventsCore still hands the event to the drag service
    /// after activation.
    /// </summary>
    public bool PreProcessMouseEvents(RawPointerEventArgs e) {
        using (preProcessLocker.Lock()) {
            if(e.GetEventType() == RawPointerEventType.LeftButtonDown) {
                Visual? visual = e.GetVisualRoot()?.GetVisualAt(e.GetPoint().GetPosition());  
                // Control-box visuals are skipped, including the context popups marked in
                // CreateContextPopup, so clicking them neither activates a pane nor collapses
                // auto-hide panels.
                if(visual is not null && !ControlBox.GetIsControlBox(visual)) {
                    var dockPane = GetDockPane(visual);
                    if(dockPane is not null) {
                        DockManager.CollapseOtherAutoHidePanels(dockPane);
                        DockManager.Activate(dockPane);
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only for a left double-click that is not re-entered. That true result stops
    /// OnDragSourcePointerPressed from passing the press on, so the double-click does not also
    /// start a drag.
    /// </summary>
    public bool ProcessDragSourcePointerPressed(object sender, PointerPressedEventArgs e) {
        isPointerPressed = true;
        var properties = e.GetCurrentPoint(null).Properties;
        if(!pressedLocker && properties.IsLeftButtonPressed && e.ClickCount == 2) {
            ProcessDoubleClick(sender, e);
            return true;
        }
        return false;
    }
    public bool ProcessDragSourcePointerReleased(object sender, PointerReleasedEventArgs e) {
        // Only a middle-button release counts, and the pointer must still be over the sender or
        // one of its descendants, so pressing a tab and releasing elsewhere closes nothing.
        if(isPointerPressed && e.InitialPressMouseButton == MouseButton.Middle && sender is Visual visual) {
            var atPosition = visual.GetVisualsAt(e.GetPosition(visual));
            if(atPosition.Any(c => ReferenceEquals(visual, c) || visual.IsVisualAncestorOf(c))) {
                var source = DockManagerEventSource.GetSource(visual);
                // Only plain tab headers close this way; other hit-test types, such as auto-hide
                // tab headers, are ignored.
                if (source != null && source.HitTestType == DragSourceHitTestType.TabHeader) {
                    var item = DockManager.GetDockItem(visual);
                    TryExecuteCommand(item, DockManagerCommandType.Close);
                }
            }
        }
        isPointerPressed = false;
        return false;
    }
    /// <summary>
    /// Always false, so key events always reach the drag service.
    /// </summary>
    public bool PreProcessKeyEvents(RawKeyEventArgs e) {
        return false;
    }
    /// <summary>
    /// Attaches a new popup to sender, and disposing the result removes its handlers and its
    /// dock-item link. If sender has no dock item the popup is null, which clears any context popup
    /// already set.
    /// </summary>
    public IDisposable RegisterContextMenu(AvaloniaObject sender) {
        IPopup? popup = CreateContextPopup(sender);
        ToolbarManager.SetContextPopup(sender, popup);
        return new Unsubscriber(() => {
            // Clears the popup only while it is still the one set here, so a popup registered
            // later for the same sender is kept.
            if(ReferenceEquals(ToolbarManager.GetContextPopup(sender), popup))
                ToolbarManager.SetContextPopup(sender, null);
            if (popup is PopupMenu menu) {
                menu.Opening -= OnContextPopupOpening;
                menu.Opened -= OnContextPopupOpened;
                DockManager.SetDockItem(menu, null);
                menu.Manager = null;
            }
        });
    }
    void ProcessDoubleClick(object sender, PointerPressedEventArgs e) {
        using(pressedLocker.Lock()) {
            var item = sender is Control ? DockManager.GetDockItem((Control)sender) : null;
            if(item is not null) {
                // Requires Control alone, so a Ctrl+Shift double-click falls through to
                // ToggleMaximize. A tab inside a TabbedGroup floats or docks its whole group,
                // toggled by whether it floats now.
                if (e.KeyModifiers == KeyModifiers.Control) {
                    if(item.DockParent is TabbedGroup)
                        item = item.DockParent!;
                    TryExecuteCommand(item, item.IsFloating() ? DockManagerCommandType.Dock : DockManagerCommandType.Float);
                }
                else TryExecuteCommand(item, DockManagerCommandType.ToggleMaximize);
            }
        }
    }
    void TryExecuteCommand(DockItemBase? item, DockManagerCommandType commandType) {
        DockManager.CommandService.Execute(item, commandType, true);
    }
    IPopup? CreateContextPopup(AvaloniaObject aObject) {
        DockItemBase? item = DockManager.GetDockItem(aObject);
        if (item == null) return null;
        PopupMenu popup = new PopupMenu();
        popup.Opening += OnContextPopupOpening;
        popup.Opened += OnContextPopupOpened;
        DockManager.SetDockItem(popup, item);
        // Marking the popup as a control box keeps PreProcessMouseEvents from activating panes
        // when the menu is clicked.
        ControlBox.SetIsControlBox(popup, true);
        return popup;
    }
    void OnContextPopupOpened(object? sender, EventArgs e) {
        if (sender is not PopupMenu popup) return;
        DockItemBase? item = DockManager.GetDockItem(popup);
        if (item == null) return;
        DockManager.RaiseContextMenuOpened(item, popup);
    }
    /// <summary>
    /// Rebuilds the items on every opening, because the owner's hit-test type and the item's state
    /// can change between openings. The items are filled before RaiseContextMenuOpening so handlers
    /// can edit them, and a false result cancels the opening.
    /// </summary>
    void OnContextPopupOpening(object? sender, System.ComponentModel.CancelEventArgs e) {
        if (sender is not PopupMenu popup) return;
        DockItemBase? item = DockManager.GetDockItem(popup);
        if (item == null) return;
        // Without an owner control or an event source there is no hit-test type to choose a menu
        // by, so the existing items are left as they are.
        if (((IPopup)popup).OwnerControl is not { } control) 
            return;
        DockManagerEventSource eventSource = DockManagerEventSource.GetSource(control)!;
        if (eventSource == null)
            return;
        
        popup.Items.Clear();
        popup.Items.AddRange(CreateBarItems());

        if (!DockManager.RaiseContextMenuOpening(item, popup)) {
            e.Cancel = true;
        }

        // Order of precedence is the auto-hide tab header first, then tabbed groups, then items in
        // the document host, and otherwise the plain dock-item menu.
        IEnumerable<ToolbarItem> CreateBarItems() {
            if (eventSource.HitTestType == DragSourceHitTestType.AutoHideTabHeader) {
                return CreateAutoHideTabContextMenu(item);
            }

            if (item is TabbedGroup tabbedGroup) {
                return CreateTabbedGroupContextMenu(tabbedGroup);
            }

            return item.IsInDocumentHost() ? CreateDocumentHostContextMenu(item) : CreateDockItemContextMenu(item);
        }
    }

    IEnumerable<ToolbarItem> CreateAutoHideTabContextMenu(DockItemBase item) {
        return new List<ToolbarItem> {
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Expand, DockManagerCommandType.Expand),
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float),
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close)
        };
    }
    /// <summary>
    /// A lazy sequence, so each CanExecute check runs only when AddRange enumerates it. Four fixed
    /// items come first, and Float follows with a separator.
    /// </summary>
    IEnumerable<ToolbarItem> CreateDocumentHostContextMenu(DockItemBase item) {
        yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close);
        yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllTabs, DockManagerCommandType.CloseAllTabs);
        yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllDocuments, DockManagerCommandType.CloseAllDocuments);
        yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllButThis, DockManagerCommandType.CloseAllButThis);
        yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float, true);

        // Counts the group commands yielded so far, so only the first available one gets a
        // separator. Example: if NewHorizontalDocumentGroup is unavailable and the other three are
        // available, NewVerticalDocumentGroup sees 0 and gets the separator, while the two move
        // commands see 1 and 2 and get none.
        int documentCommands = 0;
        int current;
        if(DockManager.CommandService.CanExecute(item, DockManagerCommandType.NewHorizontalDocumentGroup)) {
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_NewHorizontalDocumentGroup,
                DockManagerCommandType.NewHorizontalDocumentGroup, (current = documentCommands++) == 0);
        }

        if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.NewVerticalDocumentGroup)) {
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_NewVerticalDocumentGroup,
                DockManagerCommandType.NewVerticalDocumentGroup, (current = documentCommands++) == 0);
        }

        if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.MoveToNextDocumentGroup)) {
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_MoveToNextDocumentGroup,
                DockManagerCommandType.MoveToNextDocumentGroup, (current = documentCommands++) == 0);
        }

        if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.MoveToPreviousDocumentGroup)) {
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_MoveToPreviousDocumentGroup,
                DockManagerCommandType.MoveToPreviousDocumentGroup, (current = documentCommands++) == 0);
        }
    }

    IEnumerable<ToolbarItem> CreateDockItemContextMenu(DockItemBase item) {
        return new List<ToolbarItem> {
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float),
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Dock, DockManagerCommandType.Dock),
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_AutoHide, DockManagerCommandType.Unpin),
            CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close),
        };
    }

    /// <summary>
    /// Only document groups get items, each one gated by CanExecute; any other tabbed group yields
    /// an empty menu.
    /// </summary>
    IEnumerable<ToolbarItem> CreateTabbedGroupContextMenu(TabbedGroup tabbedGroup) {
        if (tabbedGroup is DocumentGroup) {
            if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.CloseAllTabs))
                yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_CloseAllTabs, DockManagerCommandType.CloseAllTabs);
            if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.CloseAllDocuments))
                yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_CloseAllDocuments, DockManagerCommandType.CloseAllDocuments);
            if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.FloatAll))
                yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_FloatAll, DockManagerCommandType.FloatAll, true);
        }
    }

    /// <summary>
    /// Binds the shared command for commandType with item as its parameter, so the menu entry acts
    /// on the item it was built for.
    /// </summary>
    ToolbarItem CreateBarItem(DockItemBase item, string barItemContent, DockManagerCommandType commandType, bool showSeparator = false) {
        var command = this.DockManager.Commands.GetCommand(commandType);
        return new ToolbarButtonItem() { Header = barItemContent, Command = command, CommandParameter = item, ShowSeparator = showSeparator };
    }
    /// <summary>
    /// Finds the pane owned by this DockManager at or above visual. When the nearest pane belongs
    /// to a nested DockManager, the search resumes from that nested manager, so a click inside it
    /// activates the outer pane that hosts it. Returns null when no pane is found or a pane has no
    /// manager.
    /// </summary>
    DockPane? GetDockPane(Visual? visual) {
        while(true) {
            var dockPane = DockManager.GetDockItem(visual) as DockPane ?? visual!.GetVisualAncestors().OfType<DockPane>().FirstOrDefault();
            if (dockPane is null) break;
            var dockManger = DockManager.GetDockManager(dockPane);
            if (dockManger == null)
                break;
            if (dockManger == DockManager)
                return dockPane;
            visual = dockManger;
        }

        return null;
    }
}
