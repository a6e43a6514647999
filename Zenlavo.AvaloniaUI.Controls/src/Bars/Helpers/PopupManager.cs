/*
 * Tracks the chain of open toolbar popups and decides when each opens or closes in response to
 * pointer hover, clicks, presses, window deactivation and drags. Opened popups are kept in opening
 * order, and most closing walks that list from the newest entry backwards until it reaches a given
 * popup, so everything opened after it goes first. Hover opening and leave closing are delayed
 * through the shared TimerManager, whose Context holds the item or owner a pending action belongs
 * to, so later events can cancel it. The manager also mirrors the desktop lifetime's windows into
 * ActiveWindows and hooks each window's events while it is listed; the visual-tree attach and
 * detach methods start and stop that mirroring.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
	public class PopupManager : AvaloniaObject {
		/// <summary>
		/// When true, ClosePopup, pointer-leave handling, window deactivation and pointer
		/// pre-processing return early, so open popups stay as they are; CloseAll, CloseChildTree
		/// and HideAll don't check it.
		/// </summary>
		internal static bool FreezePopups = false;
		private TimerManager timerManager;
		private OpenedPopupsCollection openedPopups;
		private ToolbarItem activeItem;
		/// <summary>
		/// Invoked with the previous and the new item, only when ActiveItem actually changes.
		/// </summary>
		public Action<ToolbarItem, ToolbarItem> ActiveItemChanged;

		/// <summary>
		/// Links an element, such as a window, to its manager; FindPopupManager scans the desktop
		/// windows for this value.
		/// </summary>
		public static readonly AttachedProperty<PopupManager> PopupManagerProperty =
			AvaloniaProperty.RegisterAttached<PopupManager, AvaloniaObject, PopupManager>(
				"PopupManager", default(PopupManager));

		public static void SetPopupManager(AvaloniaObject element, PopupManager value)
		{
			element.SetValue(PopupManagerProperty, value);
		}

		public static PopupManager GetPopupManager(AvaloniaObject element)
		{
			return element.GetValue(PopupManagerProperty);
		}
		/// <summary>
		/// The windows list's CollectionChanged handler hooks and unhooks window events, so adding
		/// a window to ActiveWindows is what subscribes its Closed, Activated and Deactivated
		/// handlers.
		/// </summary>
		public PopupManager() {
			openedPopups = new OpenedPopupsCollection(this);
			windows = new AvaloniaList<Window>();
			windows.CollectionChanged += ActiveWindowsOnCollectionChanged;
			timerManager = new TimerManager();
		}
		void ActiveWindowsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// Removed windows are unhooked before added ones are hooked, so a replace leaves only
			// the new window subscribed.
			if (e.OldItems != null)
				foreach (Window win in e.OldItems)
					UnsubscribeWindowEvents(win);
			if (e.NewItems != null)
				foreach(Window win in e.NewItems)
					SubscribeWindowEvents(win);
		}
		/// <summary>
		/// Detaches this manager from the shared key and pointer pre-processing; it is separate
		/// from the OnWindowClosed(object, EventArgs) handler, which does nothing here.
		/// </summary>
		protected internal void OnWindowClosed() {
			MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
			MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
		}
		/// <summary>
		/// Null when there is no current application or it is not a classic desktop lifetime; the
		/// window methods check this and then do nothing.
		/// </summary>
		internal IClassicDesktopStyleApplicationLifetime ApplicationLifetime { 
			get {
				return Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
			} }
		protected internal ToolbarManager Manager { get; set; }
		protected internal TimerManager TimerManager { get { return timerManager; } }
		protected internal OpenedPopupsCollection OpenedPopups { get { return openedPopups; } }
		#region openedPopups
		/// <summary>
		/// Each popup is recorded once and appended, so list order follows opening order. A visible
		/// drag preview window is closed and reopened after the popup is added.
		/// </summary>
		protected internal virtual void OnPopupOpen(IPopup popup) {
			if(OpenedPopups.Contains(popup))
				return;
			OpenedPopups.Add(popup);
			if (Manager?.DragItemWindow != null && Manager.DragItemWindow.IsVisible) {
				Manager.DragItemWindow.IsOpen = false;
				Manager.DragItemWindow.IsOpen = true;
			}
		}
		/// <summary>
		/// A pending timer for an item inside this popup is cancelled even if the popup isn't
		/// tracked; for a tracked one, popups opened after it are closed first, then it is removed.
		/// </summary>
		protected internal virtual void OnPopupClosed(IPopup popup) {
			CancelTaskForClosedPopupItem(popup);
			if(!OpenedPopups.Contains(popup))
				return;
			CloseChildPopups(popup);
			OpenedPopups.Remove(popup);
		}
		/// <summary>
		/// Closes newest to oldest until it meets popup. Example: opened [A, B, C] with popup B
		/// closes only C; with a popup not in the list, such as null, all three close. It iterates
		/// a copy taken first, so changes to OpenedPopups while closing don't disturb the walk.
		/// </summary>
		protected void CloseChildPopups(IPopup popup) {
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				IPopup root = listOpenedPopups[i];
				if(root == popup) break;
				ClosePopup(root);
			}
		}
		/// <summary>
		/// Converts the screen point into each popup child's root coordinates and tests it against
		/// a rectangle at the origin with the child's size. The first match in opening order wins.
		/// Popups without a child or root are skipped, and null means no popup contains the point.
		/// </summary>
		protected internal IPopup GetPopupByPoint(PixelPoint point) {
			for (int i = 0; i < OpenedPopups.Count; i++) {
				Popup popup = OpenedPopups[i].Popup;
				if (popup.Child != null) {
					Visual visualTopLevel = popup.Child.GetVisualRoot();
					if (visualTopLevel != null) {
						Point pointTopLevel = visualTopLevel.PointToClient(point);
						Rect popupRectTopLevel = new Rect(new Point(), popup.Child.Bounds.Size);
						if (popupRectTopLevel.Contains(pointTopLevel))
							return OpenedPopups[i];
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Turns the event position into screen pixels through the root it was raised on; returns
		/// null when there is no root.
		/// </summary>
		protected internal IPopup GetPopupByPoint(RawPointerEventArgs e) {
			Visual visualTopLevel = e.GetVisualRoot();
			if (visualTopLevel == null)
				return null;
			PixelPoint point = visualTopLevel.PointToScreen(e.GetPosition());
			return GetPopupByPoint(point);
		}
		/// <summary>
		/// A left or right press on the active item closes nothing, keeping that item's popup open.
		/// Otherwise popups opened after the one under the pointer close, so a press outside every
		/// popup closes them all.
		/// </summary>
		protected internal virtual void CheckUpdateOpenedPopups(RawPointerEventArgs e) {
			if (e.GetEventType() == RawPointerEventType.LeftButtonDown || e.GetEventType() == RawPointerEventType.RightButtonDown) {
				ToolbarItem item = GetItemByPoint(e);
				if (item != null && item == ActiveItem)
					return;
			}
			IPopup popup = GetPopupByPoint(e);
			CloseChildPopups(popup);
		}
		/// <summary>
		/// Hit-tests the event's root at the pointer position and climbs from the hit control to
		/// its enclosing ToolbarItem; no root or a non-control hit gives null.
		/// </summary>
		protected ToolbarItem GetItemByPoint(RawPointerEventArgs e) {
			Visual visual = e.GetVisualRoot() is Visual root ? Avalonia.VisualTree.VisualExtensions.GetVisualAt(root, e.GetPoint().GetPosition()) : null;
			Control control = visual as Control;
			if (control == null)
				return null;
			return MxLayoutHelper.FindParent<ToolbarItem>(control);
		}
		/// <summary>
		/// A pending timer for this popup's owner is cancelled first. Open popups outside the new
		/// popup's ancestor chain are then closed. The Closed handler is removed before being added
		/// so it is attached once, then styling is applied before IsOpen is set.
		/// </summary>
		public void OpenPopup(IPopup popup) {
			if(TimerManager.Context == popup.PopupOwner)
				TimerManager.Cancel();
			CheckPopupBranch(popup);
			popup.Closed -= OnPopupClosed;
			popup.Closed += OnPopupClosed;
			popup.ForceApplyStyling();
			popup.Popup.IsOpen = true;
		}
		/// <summary>
		/// Only detaches this handler: from the owner's popup when the sender is an owner, and from
		/// the sender when it is a popup.
		/// </summary>
		void OnPopupClosed(object sender, EventArgs e) {
			IPopupOwner owner = sender as IPopupOwner;
			if (owner != null && owner.Popup != null) {
				owner.Popup.Closed -= OnPopupClosed;
			}
			IPopup popup = sender as IPopup;
			if (popup == null) return;
			popup.Closed -= OnPopupClosed;
		}
		/// <summary>
		/// Closes, newest first, every open popup that is neither newPopup nor one of its
		/// ancestors. Example: with A open and B opened from an item in A, opening C from an item
		/// in B keeps A and B, while opening an unrelated root popup closes both.
		/// </summary>
		protected virtual void CheckPopupBranch(IPopup newPopup) {
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				IPopup popup = listOpenedPopups[i];
				if (popup.IsPopupOpen && !IsChildPopup(newPopup, popup))
					ClosePopup(popup);
			}
		}
		/// <summary>
		/// Does nothing while FreezePopups is set; otherwise it also drops a pending timer for an
		/// item inside the closed menu.
		/// </summary>
		protected virtual void ClosePopup(IPopup popup) {
			if (FreezePopups) return;
			popup.ClosePopup();
			CancelTaskForClosedPopupItem(popup);
		}
		/// <summary>
		/// Cancels only when the timer's context is a ToolbarItem contained in popup's menu
		/// control, so a pending action for an item in a closing menu doesn't run afterwards.
		/// </summary>
		private void CancelTaskForClosedPopupItem(IPopup popup) {
			if (TimerManager.Context == null)
				return;
			ToolbarItem item = TimerManager.Context as ToolbarItem;
			PopupMenu menu = popup as PopupMenu;
			if(item != null && menu != null && menu.PopupMenuControl.ContainsItem(item))
				TimerManager.Cancel();
		}
		/// <summary>
		/// True when parent is child itself or is reached by repeatedly going from a popup to its
		/// owner's parent popup; the walk ends at a popup with no owner or an owner with no parent
		/// popup.
		/// </summary>
		protected bool IsChildPopup(IPopup child, IPopup parent) {
			for (IPopup p = child; p != null; p = p.PopupOwner == null ? null : p.PopupOwner.ParentPopup)
				if (p == parent) return true;
			return false;
		}
		/// <summary>
		/// Same newest-first walk as CloseChildPopups, but it calls each popup's own ClosePopup, so
		/// it ignores FreezePopups and cancels no timer.
		/// </summary>
		public void CloseChildTree(IPopup popup) {
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				IPopup root = listOpenedPopups[i];
				if(root == popup) break;
				root.ClosePopup();
			}
		}
		/// <summary>
		/// Closes every tracked popup, newest first, regardless of FreezePopups.
		/// </summary>
		public void CloseAll() {
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				IPopup root = listOpenedPopups[i];
				root.ClosePopup();
			}
		}
		/// <summary>
		/// Like CloseAll but hides; OnBeforeItemClick uses this, and OnItemClick uses CloseAll
		/// under the same conditions.
		/// </summary>
		internal void HideAll() {
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				IPopup root = listOpenedPopups[i];
				root.HidePopup();
			}
		}
		#endregion
		#region events
		/// <summary>
		/// Returns None while popups are frozen and Processed otherwise. Button presses update the
		/// open branch, and a left press in a window's non-client area closes everything. A move
		/// over the popup of the owner whose close is pending cancels that close.
		/// </summary>
		protected internal EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
			if (FreezePopups) return EventPreProcessResult.None;
			if (e.GetEventType() == RawPointerEventType.LeftButtonDown || e.GetEventType() == RawPointerEventType.RightButtonDown)
				CheckUpdateOpenedPopups(e);
			if (e.GetEventType() == RawPointerEventType.NonClientLeftButtonDown)	// Close popups
				CloseAll();
			if (e.GetEventType() == RawPointerEventType.Move) {
				// if mouse is over toolbar's node (e.Item), and it is equal to popup owner - cancel closing timer
				IPopup popup = GetPopupByPoint(e);
				if (popup != null && popup.PopupOwner == TimerManager.Context)
					TimerManager.Cancel();
			}
			return EventPreProcessResult.Processed;
		}
		/// <summary>
		/// Topmost visual under the pointer in the event's root, or null when there is no root.
		/// </summary>
		protected Visual GetHoveredElement(RawPointerEventArgs e) {
			Visual rootVisual = e.GetVisualRoot();
			if (rootVisual == null) return null;
			return Avalonia.VisualTree.VisualExtensions.GetVisualAt(rootVisual, e.GetPosition());
		}
		/// <summary>
		/// Returns None, so key events are not handled here.
		/// </summary>
		protected internal virtual EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
			return EventPreProcessResult.None;
		}
		#region Windows
		/// <summary>
		/// Each added window is subscribed through the ActiveWindows CollectionChanged handler.
		/// </summary>
		protected internal void UpdateActiveWindows() {
			if (ApplicationLifetime == null) return;
			foreach (Window win in ApplicationLifetime.Windows)
				ActiveWindows.Add(win);
		}
		/// <summary>
		/// Removing windows from ActiveWindows unsubscribes their events.
		/// </summary>
		protected internal void ClearActiveWindows() {
			if (ApplicationLifetime == null) return;
			foreach (Window win in ApplicationLifetime.Windows)
				ActiveWindows.Remove(win);
		}
		protected virtual void SubscribeWindowEvents(Window win) {
			win.Closed += OnWindowClosed;
			win.Activated += OnWindowActivated;
			win.Deactivated += OnWindowDeactivated;
		}
		protected virtual void UnsubscribeWindowEvents(Window win) {
			win.Closed -= OnWindowClosed;
			win.Activated -= OnWindowActivated;
			win.Deactivated -= OnWindowDeactivated;
		}
		/// <summary>
		/// Deactivating any tracked window closes all popups unless they are frozen.
		/// </summary>
		protected virtual void OnWindowDeactivated(object sender, EventArgs e) {
			if (FreezePopups) return;
			CloseAll();
		}
		protected virtual void OnWindowActivated(object sender, EventArgs e) { }
		protected virtual void OnWindowClosed(object sender, EventArgs e) { }
		#endregion
		#endregion
		#region Hover
		/// <summary>
		/// Assigning the current item is ignored. ActiveItemChanged is raised after the field
		/// already holds the new value.
		/// </summary>
		protected ToolbarItem ActiveItem {
			get { return activeItem; }
			set {
				if (ActiveItem == value) return;
				ToolbarItem prev = ActiveItem;
				activeItem = value;
				OnActiveItemChanged(prev);
			}
		}
		void OnActiveItemChanged(ToolbarItem prev) {
			if (ActiveItemChanged != null)
				ActiveItemChanged(prev, ActiveItem);
		}
		/// <summary>
		/// Used in place of AutoOpenOnPointerEnterTime while an item is being dragged.
		/// </summary>
		public static int AutoOpenDelayWhenDragOver { get; set; } = 300;
		public static int AutoCloseDelayWhenDragOut { get; set; } = 300;
		/// <summary>
		/// Ignored when no drag is in progress and the item can't highlight, so during a drag any
		/// item can become active. Any pending timer is cancelled, the item becomes active, and
		/// opening either runs now or is scheduled with the active item as context.
		/// </summary>
		protected internal void OnItemPointerEnter(ToolbarItem item) {
			if (Manager?.DragItem == null && !item.CanHighlight()) { return; }
			TimerManager.Cancel();
			ActiveItem = item;

			IPopupOwner owner = item as IPopupOwner;
			// Immediately mode skips the delay and opens at once.
			if (owner != null && owner.OnPointerEnterOpenMode == PopupActionMode.Immediately) {
				OnDelayedItemPointerEnter();
				return;
			}
			TimerManager.ExecuteAfter("OpenOnItemEnter", OnDelayedItemPointerEnter, GetPopupOpenOnPointerEnterTime(), ActiveItem);
		}
		internal static int PopupCloseOnPointerLiveTime = 300;
		internal static int AutoOpenOnPointerEnterTime = 300;
		/// <summary>
		/// During a drag this returns AutoOpenDelayWhenDragOver, otherwise
		/// AutoOpenOnPointerEnterTime; both start at 300.
		/// </summary>
		public int GetPopupOpenOnPointerEnterTime() {
			if (Manager?.DragItem != null)
				return AutoOpenDelayWhenDragOver;
			return AutoOpenOnPointerEnterTime;
		}
		/// <summary>
		/// Returns early if the active item became invisible or left the visual tree while the
		/// timer ran. Otherwise it closes popups opened after the item's branch, then opens the
		/// item's popup only when hover opening is allowed and the popup isn't already open.
		/// </summary>
		protected internal virtual void OnDelayedItemPointerEnter() {
			TimerManager.Cancel();
			if (ActiveItem != null) {
				if (!ActiveItem.IsEffectivelyVisible || ActiveItem.GetVisualRoot() == null) {
					return;
				}
			}
			CloseChildPopupsWith(ActiveItem);
			if (!CanOpenPopupOnHover(ActiveItem))
				return;
			if (ActiveItem != null && ActiveItem.IsEffectivelyVisible == false) {
				return;
			}
			IPopupOwner popup = ActiveItem as IPopupOwner;
			if (popup != null && popup.Popup != null && !popup.Popup.IsPopupOpen)
				popup.OpenPopup();
		}
		/// <summary>
		/// Hover opening is allowed for items whose navigation interface supports auto-open, for
		/// any item during a drag, and for items held in a menu.
		/// </summary>
		protected virtual bool CanOpenPopupOnHover(ToolbarItem item) {
			INavigationItem navItem = item;
			if (navItem != null && navItem.SupportAutoOpen)
				return true;
			if (Manager?.DragItem != null)
				return true;
			if (item != null && item.HolderType == ToolbarItemsHolderType.Menu)
				return true;
			return false;
		}
		/// <summary>
		/// Closes newest first until it reaches a popup owned by item, the item's root holder, or
		/// the content of the popup root that contains item. Example: opened [menu M, submenu S
		/// from item X in M, S2 from S]; hovering item Y in M closes S2 and S and stops at M, while
		/// hovering X keeps S.
		/// </summary>
		protected void CloseChildPopupsWith(ToolbarItem item) {
			IToolbarItemsHolder holder = item?.GetRootHolder();
			List<IPopup> listOpenedPopups = OpenedPopups.ToList();
			PopupRoot topLevel = TopLevel.GetTopLevel(item) as PopupRoot;
			for (int i = listOpenedPopups.Count - 1; i >= 0; i--) {
				if (listOpenedPopups[i].PopupOwner == item || listOpenedPopups[i] == holder)
					break;
				if (listOpenedPopups[i] == topLevel?.Content)
					break;
				ClosePopup(listOpenedPopups[i]);
			}
		}
		#endregion
		#region Press
		/// <summary>
		/// Does nothing while frozen, while the item's popup is still opening, when another item is
		/// active, or when the item owns no popup. Otherwise an open popup may be scheduled to
		/// close, and a pending open via owner.OpenPopup is cancelled.
		/// </summary>
		internal void OnItemPointerLeave(ToolbarItem item) {
			if (FreezePopups) return;
			IPopupOwner owner = item as IPopupOwner;
			if (owner != null && owner.IsPopupOpening) {
				return;
			}
			if (ActiveItem != null && ActiveItem != item)
				return;
			if (owner == null)
				return;
			if (owner.IsPopupOpen) {
				TryClosePopupOwner(owner);
			}
			TimerManager.Cancel(owner.OpenPopup);
		}
		protected void TryClosePopupOwner(IPopupOwner owner) {
			if (owner.Popup == null) return;
			// Never mode, or a popup that doesn't close on leave, stays open. Immediately closes at
			// once. Otherwise a delayed close is queued with the owner as context, and the Move
			// handler cancels it when the pointer reaches that owner's popup.
			if (owner.OnPointerLeaveCloseMode == PopupActionMode.Never || !owner.Popup.ClosePopupOnPointerLeave)
				return;
			if (owner.OnPointerLeaveCloseMode == PopupActionMode.Immediately) {
				owner.ClosePopup();
				return;
			}
			// This check comes after the Immediately branch, so that mode closes even when
			// IsPopupOpen is false.
			if (!owner.IsPopupOpen)
				return;
			// The owner is both the callback argument and the timer context; the context is what
			// the Move handler compares against.
			TimerManager.ExecuteAfter("CloseOnItemLeave", CheckFinallyClosePopup, owner, PopupCloseOnPointerLiveTime, owner);
		}
		/// <summary>
		/// Timer callback; an argument that is not a popup owner is ignored.
		/// </summary>
		protected void CheckFinallyClosePopup(object popupOwner) {
			IPopupOwner owner = popupOwner as IPopupOwner;
			if (owner != null)
				owner.ClosePopup();
		}
		/// <summary>
		/// Returns the manager attached to the first desktop window that has one, or null outside a
		/// classic desktop lifetime.
		/// </summary>
		public static PopupManager FindPopupManager() {
			IClassicDesktopStyleApplicationLifetime app = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
			if (app == null)
				return null;
			foreach (Window element in app.Windows) {
				PopupManager manager = PopupManager.GetPopupManager(element);
				if (manager != null)
					return manager;
			}
			return null;
		}
		/// <summary>
		/// An item that closes menus on click and has no open popup of its own hides every popup,
		/// unless its root holder is a ribbon popup page group.
		/// </summary>
		protected internal void OnBeforeItemClick(ToolbarItem toolbarItem) {
			if (toolbarItem.CloseMenuOnClick) {
				IPopupOwner popup = toolbarItem as IPopupOwner;
				if (popup == null || !popup.IsPopupOpen) {
					if (!IsPopupShouldStaysOpen(toolbarItem))
						HideAll();
				}
			}
		}
		/// <summary>
		/// Same checks as OnBeforeItemClick, but closes instead of hiding.
		/// </summary>
		protected internal void OnItemClick(ToolbarItem toolbarItem) {
			if (toolbarItem.CloseMenuOnClick) {
				IPopupOwner popup = toolbarItem as IPopupOwner;
				if (popup == null || !popup.IsPopupOpen) {
					if (!IsPopupShouldStaysOpen(toolbarItem))
						CloseAll();
				}
			}
		}
		protected bool IsPopupShouldStaysOpen(ToolbarItem item) {
			if (item.GetRootHolder() is Zenlavo.AvaloniaUI.Controls.Ribbon.Internal.RibbonPopupPageGroup)
				return true;
			return false;
		}
		/// <summary>
		/// A press inside a menu, or inside a ribbon page group shown in a popup, changes nothing.
		/// Elsewhere pending timers stop, and all popups close unless the pressed item's own popup
		/// is open.
		/// </summary>
		protected internal void OnItemPress(ToolbarItem toolbarItem) {
			if (IsItemLocatedInPopup(toolbarItem))
				return;
			IPopupOwner popup = toolbarItem as IPopupOwner;
			TimerManager.Cancel();
			if (popup != null && popup.IsPopupOpen) return;
			CloseAll();
		}
		/// <summary>
		/// An item counts as inside a popup when a menu holds it, or when its root holder is a
		/// ribbon page group whose top level is a PopupRoot.
		/// </summary>
		bool IsItemLocatedInPopup(ToolbarItem toolbarItem) {
			if (toolbarItem.HolderType == ToolbarItemsHolderType.Menu)
				return true;
			if (toolbarItem.GetRootHolder() is Zenlavo.AvaloniaUI.Controls.Ribbon.RibbonPageGroup rpg && TopLevel.GetTopLevel(rpg) is PopupRoot)
				return true;
			return false;
		}
		#endregion
		#region Actions
		/// <summary>
		/// Windows currently hooked for Closed, Activated and Deactivated; the list's
		/// CollectionChanged handler keeps the subscriptions in step with membership.
		/// </summary>
		AvaloniaList<Window> windows;
		protected internal AvaloniaList<Window> ActiveWindows { get { return windows; } }
		/// <summary>
		/// Starting a drag cancels any pending hover open or close.
		/// </summary>
		protected internal virtual void OnStartDragItem() {
			TimerManager.Cancel();
		}
		#endregion
		/// <summary>
		/// Hides rather than closes the tracked popups. It then stops following the application's
		/// window list and removes those windows from ActiveWindows, which unhooks their events.
		/// </summary>
		public void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			foreach (IPopup popup in OpenedPopups.ToList())
				popup.HidePopup();
			if (ApplicationLifetime != null) {
				((AvaloniaList<Window>)ApplicationLifetime.Windows).CollectionChanged -= OnApplicationWindowsCollectionChanged;
				ClearActiveWindows();
			}
		}
		/// <summary>
		/// Starts following the application's window list and adds the windows that already exist.
		/// </summary>
		public void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			if (ApplicationLifetime != null) {
				((AvaloniaList<Window>)ApplicationLifetime.Windows).CollectionChanged += OnApplicationWindowsCollectionChanged;
				UpdateActiveWindows();
			}
		}
		/// <summary>
		/// Mirrors window additions and removals into ActiveWindows, which hooks or unhooks each
		/// window.
		/// </summary>
		void OnApplicationWindowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (e.OldItems != null) {
				foreach (Window win in e.OldItems)
					ActiveWindows.Remove(win);
			}
			if (e.NewItems != null) {
				foreach (Window win in e.NewItems)
					ActiveWindows.Add(win);
			}
		}
	}
}
