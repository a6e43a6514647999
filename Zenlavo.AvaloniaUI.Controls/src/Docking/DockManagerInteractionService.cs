/*
 * Routes pointer input on a DockManager's panes and tab headers to docking commands, and builds
 * their context menus. A raw left-button press anywhere activates the pane under the pointer and
 * collapses the other auto-hide panels. A double click on a drag source toggles maximize, or with
 * Ctrl floats or docks it. Releasing the middle button over a tab header closes that tab. The
 * isPointerPressed flag links the press and release handlers, so a release counts only after a
 * press seen by ProcessDragSourcePointerPressed. Context menus are created once per registered
 * element, but their items are rebuilt on each opening to match the item's current state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking
{
    public class DockManagerInteractionService : DockManagerServiceBase
    {
        /// <summary>
        /// Held while ProcessDoubleClick runs, so a press that arrives during a double-click
        /// command is not read as another double click.
        /// </summary>
        private readonly Locker pressedLocker = new Locker();
        /// <summary>
        /// Held for the span of PreProcessMouseEvents; IsInEvent reads it as a bool.
        /// </summary>
        private readonly Locker preProcessLocker = new Locker();
        private bool isPointerPressed;

        public DockManagerInteractionService(DockManager dockManager) : base(dockManager)
        {
        }

        public bool IsInEvent => preProcessLocker;

        /// <summary>
        /// Always returns false, so the caller still passes the event on to the drag service after
        /// this method.
        /// </summary>
        public bool PreProcessMouseEvents(RawPointerEventArgs e)
        {
            using (preProcessLocker.Lock())
            {
                if (e.GetEventType() == RawPointerEventType.LeftButtonDown)
                {
                    // Hit-tests the whole window at the raw pointer position, so this also runs
                    // for clicks that no drag source handler sees.
                    var visualAt = e.GetVisualRoot().GetVisualAt(e.GetPoint().GetPosition());
                    // Clicks on control-box elements, including the context menus made here, do
                    // not activate a pane.
                    if (visualAt is not null && !ControlBox.GetIsControlBox(visualAt))
                    {
                        var dockPane = GetPane(visualAt);
                        if (dockPane is not null)
                        {
                            DockManager.CollapseOtherAutoHidePanels(dockPane);
                            DockManager.Activate(dockPane);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the press was handled as a double click, which stops the caller
        /// from starting a drag.
        /// </summary>
        public bool ProcessDragSourcePointerPressed(object sender, PointerPressedEventArgs e)
        {
            isPointerPressed = true;
            var properties = e.GetCurrentPoint(null).Properties;
            if (!pressedLocker && properties.IsLeftButtonPressed && e.ClickCount == 2)
            {
                ProcessDoubleClick(sender, e);
                return true;
            }

            return false;
        }

        public bool ProcessDragSourcePointerReleased(object sender, PointerReleasedEventArgs e)
        {
            // The release counts only if the pointer is still over the sender or one of its
            // descendants, so dragging off the tab before releasing cancels the close.
            if (isPointerPressed
                // Releasing the middle mouse button over a tab header closes the tab.
                && e.InitialPressMouseButton == MouseButton.Middle
                && sender is Visual senderAsVisual
                && senderAsVisual.GetVisualsAt(e.GetPosition(senderAsVisual)).Any(c => senderAsVisual == c || senderAsVisual.IsVisualAncestorOf(c))
                && DockManagerEventSource.GetSource(senderAsVisual) is { } dragSourceTag
                && dragSourceTag.HitTestType == DragSourceHitTestType.TabHeader)
            {
                var item = DockManager.GetDockItem(senderAsVisual);
                TryExecuteCommand(item, DockManagerCommandType.Close);
            }

            // Reset on every release, whether or not a tab was closed.
            isPointerPressed = false;
            return false;
        }

        /// <summary>
        /// Always returns false, so key events always reach the drag service.
        /// </summary>
        public bool PreProcessKeyEvents(RawKeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// The returned disposer detaches the popup's handlers and the dock item from it, and
        /// clears the element's popup only if it is still this one, so a newer registration's popup
        /// is left in place.
        /// </summary>
        public IDisposable RegisterContextMenu(AvaloniaObject sender)
        {
            var popup = CreateContextPopup(sender);
            ToolbarManager.SetContextPopup(sender, popup);
            return new Unsubscriber(() =>
            {
                if (ToolbarManager.GetContextPopup(sender) == popup)
                {
                    ToolbarManager.SetContextPopup(sender, null);
                }

                if (popup is PopupMenu contextMenu)
                {
                    contextMenu.Opening -= OnContextPopupOpening;
                    contextMenu.Opened -= OnContextPopupOpened;
                    DockManager.SetDockItem(contextMenu, null);
                    contextMenu.Manager = null;
                }
            });
        }

        /// <summary>
        /// Ctrl must be the only modifier pressed: Ctrl+Shift with a double click falls through to
        /// ToggleMaximize. With Ctrl, a tab inside a TabbedGroup acts on its whole group, which
        /// docks if floating and otherwise floats all its tabs.
        /// </summary>
        private void ProcessDoubleClick(object sender, PointerPressedEventArgs e)
        {
            using (pressedLocker.Lock())
            {
                var dragSource = sender as Control;
                var item = dragSource is not null ? DockManager.GetDockItem(dragSource) : null;
                if (item is not null)
                {
                    if (e.KeyModifiers == KeyModifiers.Control)
                    {
                        if (item.DockParent is TabbedGroup)
                        {
                            item = item.DockParent;
                        }

                        TryExecuteCommand(item, item.IsFloating() ? DockManagerCommandType.Dock : DockManagerCommandType.FloatAll);
                    }
                    else
                    {
                        TryExecuteCommand(item, DockManagerCommandType.ToggleMaximize);
                    }
                }
            }
        }

        private void TryExecuteCommand(DockItemBase item, DockManagerCommandType commandType)
        {
            DockManager.CommandService.Execute(item, commandType, true);
        }

        /// <summary>
        /// Returns null when the element has no dock item, so no popup is set for it.
        /// </summary>
        private IPopup CreateContextPopup(AvaloniaObject aObject)
        {
            var dockItem = DockManager.GetDockItem(aObject);
            if (dockItem is null)
            {
                return null;
            }

            var contextMenu = new PopupMenu();
            contextMenu.Opening += OnContextPopupOpening;
            contextMenu.Opened += OnContextPopupOpened;
            DockManager.SetDockItem(contextMenu, dockItem);
            // Marks the menu as a control box so clicks inside it are skipped by
            // PreProcessMouseEvents and do not change the active pane.
            ControlBox.SetIsControlBox(contextMenu, true);
            return contextMenu;
        }

        private void OnContextPopupOpened(object sender, EventArgs e)
        {
            if (sender is not PopupMenu contextMenu)
            {
                return;
            }

            var dockItem = DockManager.GetDockItem(contextMenu);
            if (dockItem is null)
            {
                return;
            }

            DockManager.RaiseContextMenuOpened(dockItem, contextMenu);
        }

        /// <summary>
        /// Rebuilds the items on each opening from the element that opened the menu; with no dock
        /// item, owner or event source, the previous items are left unchanged.
        /// </summary>
        private void OnContextPopupOpening(object sender, CancelEventArgs e)
        {
            if (sender is not PopupMenu contextMenu)
            {
                return;
            }

            var dockItem = DockManager.GetDockItem(contextMenu);
            if (dockItem is null || ((IPopup)contextMenu).OwnerControl is not { } child || DockManagerEventSource.GetSource(child) is not { } eventSource)
            {
                return;
            }

            contextMenu.Items.Clear();
            // The order of checks sets the precedence: an auto-hide tab header wins even for a
            // group or document, then a TabbedGroup, then an item in the document host, and
            // otherwise the plain dock item menu.
            IEnumerable<ToolbarItem> CreateBarItems()
            {
                if (eventSource.HitTestType == DragSourceHitTestType.AutoHideTabHeader)
                {
                    return CreateAutoHideTabContextMenu(dockItem);
                }

                if (dockItem is TabbedGroup tabbedGroup)
                {
                    return CreateTabbedGroupContextMenu(tabbedGroup);
                }

                if (dockItem.IsInDocumentHost())
                {
                    return CreateDocumentHostContextMenu(dockItem);
                }

                return CreateDockItemContextMenu(dockItem);
            }
            contextMenu.Items.AddRange(CreateBarItems());

            // The DockManager's opening notification can veto the menu; a false result cancels the
            // opening after the items have already been replaced.
            var hasToClose = !DockManager.RaiseContextMenuOpening(dockItem, contextMenu);
            if (hasToClose)
            {
                e.Cancel = true;
            }
        }

        private IEnumerable<ToolbarItem> CreateAutoHideTabContextMenu(DockItemBase item)
        {
            return new List<ToolbarItem>
            {
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Expand, DockManagerCommandType.Expand),
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float),
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close)
            };
        }

        /// <summary>
        /// Lazy: each CanExecute check runs when AddRange enumerates the items during opening.
        /// </summary>
        private IEnumerable<ToolbarItem> CreateDocumentHostContextMenu(DockItemBase item)
        {
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close);
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllTabs, DockManagerCommandType.CloseAllTabs);
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllDocuments, DockManagerCommandType.CloseAllDocuments);
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_CloseAllButThis, DockManagerCommandType.CloseAllButThis);
            yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float, true);

            // Makes only the first available document-group command show a separator. For example,
            // if only MoveToNextDocumentGroup can run, it sees 0, gets a separator, and the
            // counter becomes 1.
            var documentCommands = 0;
            if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.NewHorizontalDocumentGroup))
            {
                yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_NewHorizontalDocumentGroup, DockManagerCommandType.NewHorizontalDocumentGroup, documentCommands++ == 0);
            }

            if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.NewVerticalDocumentGroup))
            {
                yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_NewVerticalDocumentGroup, DockManagerCommandType.NewVerticalDocumentGroup, documentCommands++ == 0);
            }

            if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.MoveToNextDocumentGroup))
            {
                yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_MoveToNextDocumentGroup, DockManagerCommandType.MoveToNextDocumentGroup, documentCommands++ == 0);
            }

            if (DockManager.CommandService.CanExecute(item, DockManagerCommandType.MoveToPreviousDocumentGroup))
            {
                yield return CreateBarItem(item, ControlsResources.DockPane_ContextMenu_MoveToPreviousDocumentGroup, DockManagerCommandType.MoveToPreviousDocumentGroup, documentCommands++ == 0);
            }
        }

        private IEnumerable<ToolbarItem> CreateDockItemContextMenu(DockItemBase item)
        {
            return new List<ToolbarItem>
            {
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Float, DockManagerCommandType.Float),
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Dock, DockManagerCommandType.Dock),
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_AutoHide, DockManagerCommandType.Unpin),
                CreateBarItem(item, ControlsResources.DockPane_ContextMenu_Close, DockManagerCommandType.Close)
            };
        }

        /// <summary>
        /// Yields items only for a DocumentGroup and only for commands that can run now, so other
        /// tabbed groups get an empty menu.
        /// </summary>
        private IEnumerable<ToolbarItem> CreateTabbedGroupContextMenu(TabbedGroup tabbedGroup)
        {
            if (tabbedGroup is DocumentGroup)
            {
                if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.CloseAllTabs))
                {
                    yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_CloseAllTabs, DockManagerCommandType.CloseAllTabs);
                }

                if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.CloseAllDocuments))
                {
                    yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_CloseAllDocuments, DockManagerCommandType.CloseAllDocuments);
                }

                if (DockManager.CommandService.CanExecute(tabbedGroup, DockManagerCommandType.FloatAll))
                {
                    yield return CreateBarItem(tabbedGroup, ControlsResources.DockPane_ContextMenu_FloatAll, DockManagerCommandType.FloatAll, true);
                }
            }
        }

        /// <summary>
        /// The item becomes the command parameter, so the shared command from DockManager.Commands
        /// knows which item to act on.
        /// </summary>
        private ToolbarItem CreateBarItem(DockItemBase item, string barItemContent, DockManagerCommandType commandType, bool showSeparator = false)
        {
            var command = DockManager.Commands.GetCommand(commandType);
            return new ToolbarButtonItem
            {
                Header = barItemContent,
                Command = command,
                CommandParameter = item,
                ShowSeparator = showSeparator
            };
        }

        /// <summary>
        /// Finds the pane that belongs to this DockManager. If the nearest pane belongs to a nested
        /// manager, the search restarts from that manager's visual. It returns null when no pane is
        /// found or a pane reports no manager.
        /// </summary>
        private DockPane GetPane(Visual visual)
        {
            while (true)
            {
                var pane = DockManager.GetDockItem(visual) as DockPane ?? visual.GetVisualAncestors().OfType<DockPane>().FirstOrDefault();
                if (pane is null)
                {
                    break;
                }

                var manager = DockManager.GetDockManager(pane);
                if (manager is null)
                {
                    break;
                }

                if (manager == DockManager)
                    return pane;

                visual = manager;
            }

            return null;
        }
    }
}
