/*
 * Ties one set of toolbars, containers, popup menus and items to the nearest UserControl or
 * Window. It publishes itself to that owner through inherited attached properties and owns helper
 * managers for tooltips, popups, key tips, selection and hot keys. Raw pointer and key events
 * reach it through MxEventPreProcessManager and go first to active toolbar or item drags, then to
 * the customization window check, then to the helper managers. It also drives drag and drop of
 * toolbars and items between containers, floating windows and popup menus, saves and restores
 * layout through SerializationManager's routed events, and opens context popups for any control
 * with ContextPopup set.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Customization;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.TrialWatermark;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;

public class ToolbarManager : Border, IOpenedPopupsHolder {
	/// <summary>
	/// Registered as inherited, so every descendant of an element carrying this value resolves the
	/// same manager; the constructor sets it on the manager itself and SetAttachedManager sets it
	/// on the owning UserControl or Window.
	/// </summary>
	public static readonly AttachedProperty<ToolbarManager> ManagerProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, AvaloniaObject, ToolbarManager>("Manager", null!, true);

	public static readonly DirectProperty<ToolbarManager, bool> AllowContainerCustomizationMenuProperty =
		AvaloniaProperty.RegisterDirect<ToolbarManager, bool>(nameof(AllowContainerCustomizationMenu),
			o => o.AllowContainerCustomizationMenu, (o, v) => o.AllowContainerCustomizationMenu = v, true);

	public static readonly DirectProperty<ToolbarManager, bool> AllowCustomizationProperty =
		AvaloniaProperty.RegisterDirect<ToolbarManager, bool>(nameof(AllowCustomization), o => o.AllowCustomization,
			(o, v) => o.AllowCustomization = v, true);

	/// <summary>
	/// Setting this on a control hooks context requests on that control to open the popup; the
	/// static constructor wires the change handler.
	/// </summary>
	public static readonly AttachedProperty<IPopup?> ContextPopupProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, AvaloniaObject, IPopup?>("ContextPopup", null);

	public static readonly DirectProperty<ToolbarManager, bool> IsWindowManagerProperty =
		AvaloniaProperty.RegisterDirect<ToolbarManager, bool>(nameof(IsWindowManager), o => o.IsWindowManager,
			(o, value) => o.IsWindowManager = value);

	public static readonly DirectProperty<ToolbarManager, Toolbar?> MainMenuProperty =
		AvaloniaProperty.RegisterDirect<ToolbarManager, Toolbar?>(nameof(MainMenu), o => o.MainMenu,
			(o, value) => o.MainMenu = value);

	private Window? ownerWindow;

	public static readonly DirectProperty<ToolbarManager, bool> AllowDragItemsProperty =
		AvaloniaProperty.RegisterDirect<ToolbarManager, bool>(nameof(AllowDragItems), o => o.AllowDragItems,
			(o, v) => o.AllowDragItems = v, true);
	internal static string PopupManagerNotFound = "Cannot find ToolbarManager to process Popup opening";
	private ToolbarManagerSerializationInfo? serializationInfo;

	private bool allowCustomization = true;
	private bool allowContainerCustomizationMenu = true;
	private bool isWindowManager;
	private Toolbar? mainMenu;
	private IDisposable? gotFocusDisposable;
	/// <summary>
	/// Held weakly so a deferred pointer event is not kept alive; PreProcessMouseEvents stores it
	/// and ProcessMouseEvents compares against it and then clears it.
	/// </summary>
	private System.WeakReference<RawPointerEventArgs>? lastRawPointerEventArgs;
	private bool mAllowDragItems = true;

	
	internal bool ShowDialogCustomizationWindow { get; set; } = true;

	/// <summary>
	/// One class-wide subscription handles every control whose ContextPopup changes.
	/// </summary>
	static ToolbarManager() {
		ContextPopupProperty.Changed.Subscribe(x => OnContextPopupChanged(x.Sender, x.OldValue, x.NewValue));
	}

	public static void SetManager(AvaloniaObject element, ToolbarManager? value) {
		element.SetValue(ManagerProperty, value);
	}

	public static ToolbarManager? GetManager(AvaloniaObject element) {
		return element.GetValue(ManagerProperty);
	}

	public static void SetContextPopup(AvaloniaObject element, IPopup? value) {
		element.SetValue(ContextPopupProperty, value);
	}

	public static IPopup? GetContextPopup(AvaloniaObject element) {
		return element.GetValue(ContextPopupProperty);
	}

	/// <summary>
	/// The old popup's handlers are removed and its logical parent cleared before the new popup is
	/// hooked, so a control switching popups ends up with exactly one set of handlers. Non-control
	/// senders are ignored.
	/// </summary>
	static void OnContextPopupChanged(AvaloniaObject sender, Optional<IPopup?> prevPopup, BindingValue<IPopup?> currentPopup) {
		if(sender is not Control control)
			return;
		if(prevPopup.Value is not null) {
			control.ContextRequested -= OnPopupContextRequested;
			control.AttachedToVisualTree -= ContextPopupOwnerControlAttachedFromVisualTree;
			control.DetachedFromVisualTree -= ContextPopupOwnerControlDetachedFromVisualTree;
			((ISetLogicalParent)prevPopup.Value.Popup).SetParent(null);
		}
		// The manager is looked up at assignment time; if the control is not yet under a manager,
		// the attach handler below fills it in later.
		if(currentPopup.Value is not null) {
			var manager = control.FindParent<ToolbarManager>(ManagerProperty);
			currentPopup.Value.Manager = manager;
			control.ContextRequested += OnPopupContextRequested;
			control.AttachedToVisualTree += ContextPopupOwnerControlAttachedFromVisualTree;
			control.DetachedFromVisualTree += ContextPopupOwnerControlDetachedFromVisualTree;
		}
	}

	/// <summary>
	/// Only fills a missing manager, so a manager already assigned when the popup was set is never
	/// replaced.
	/// </summary>
	static void ContextPopupOwnerControlAttachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
		var control = (Control?)sender;
		if(control is null)
			return;
		IPopup? popup = GetContextPopup(control);
		if(popup is null)
			return;
		if(popup.Manager is not null)
			return;
		popup.Manager = control.FindParent<ToolbarManager>(ManagerProperty);
	}

	/// <summary>
	/// Does nothing when another handler already handled the request, and marks it handled only if
	/// the popup actually opened, so a popup that refuses to open lets the request continue.
	/// </summary>
	static void OnPopupContextRequested(object? sender, ContextRequestedEventArgs e) {
		if(e.Handled)
			return;
		if(sender is not Control control)
			return;
		IPopup? popup = GetContextPopup(control);
		if(popup is null)
			return;
		// No position means a request without a pointer location, such as the keyboard; the popup
		// is then placed below the placement target, aligned to its left edge, instead of at the
		// pointer.
		bool hasPosition = e.TryGetPosition(null, out Point position);
		Control placementTarget = e.Source as Control ?? control;
		if(!hasPosition) {
			popup.OpenPopup(control, placementTarget, PopupBehaviorHelper.InvalidPoint, PlacementMode.BottomEdgeAlignedLeft, PopupAnchor.Bottom, PopupGravity.BottomRight);
		} else {
			popup.OpenPopup(control, placementTarget, position, PlacementMode.Pointer, PopupAnchor.TopLeft, PopupGravity.BottomRight);
		}
		if(popup.IsPopupOpen)
			e.Handled = true;
	}

	/// <summary>
	/// Hides the popup when its owner leaves the visual tree so it does not stay open without an
	/// owner.
	/// </summary>
	static void ContextPopupOwnerControlDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
		if(sender is AvaloniaObject owner) {
			IPopup? popup = GetContextPopup(owner);
			popup?.HidePopup();
		}
	}

	/// <summary>
	/// All collections and helper managers are created here and never reassigned, so the component
	/// properties below are non-null for the manager's whole life.
	/// </summary>
	public ToolbarManager() {
		// Marking itself makes the inherited Manager value flow to its own subtree.
		SetManager(this, this);
		toolbars = new ToolbarCollection(this);
		containers = new ToolbarContainerCollection(this);
		items = new ToolbarManagerItemCollection(this);
		popups = new PopupCollection(this);
		timerManager = new TimerManager();
		toolTipManager = new ToolTipManager() { Manager = this };
		popupManager = new PopupManager() { Manager = this };
		keyTipManager = new KeyTipManager() { Manager = this };
		selectionManager = new SelectionManager() { Manager = this };
		hotkeyManager = new MxHotKeyManager() { Manager = this };
		// Reading the property forces the lazy drag preview window to be created now rather than
		// on the first drag.
		var _ = DragItemWindow;
		TrialWatermarkManager.Register(this);
		// These are routed events, so the handlers may also see events raised by descendants;
		// OnSerializeProperties checks the source for that reason.
		AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing);
		AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing);
		AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing);
		AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing);
		AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties);
	}

	/// <summary>
	/// Only the manager's own property request adds SerializationInfo, as content, to what gets
	/// written.
	/// </summary>
	private void OnSerializeProperties(object? sender, SerializePropertiesEventArgs e) {
		if(e.OriginalSource == this) {
			e.AddSerializableProperty(nameof(SerializationInfo), SerializationVisibility.Content);
		}
	}

	private void OnEndSerializing(object? sender, RoutedEventArgs e) {
		serializationInfo = null;
	}

	public object? SerializationInfo => serializationInfo;

	/// <summary>
	/// Fills the snapshot read through SerializationInfo: toolbars without a SerializationName get
	/// their Name, then all toolbars and every PopupMenu in Popups are added. OnEndSerializing
	/// drops the snapshot again, so SerializationInfo is null outside a save.
	/// </summary>
	private void OnStartSerializing(object? sender, RoutedEventArgs e) {
		serializationInfo = new ToolbarManagerSerializationInfo(this);
		Toolbars.ForEach(x => {
			if(string.IsNullOrEmpty(x.SerializationName)) {
				x.SerializationName = x.Name;
			}
		});
		serializationInfo.Toolbars.AddRange(Toolbars);
		serializationInfo.PopupMenus.AddRange(Popups.OfType<PopupMenu>());
	}

	/// <summary>
	/// Relayouts once after all restored values have been applied.
	/// </summary>
	private void OnEndDeserializing(object? sender, RoutedEventArgs e) {
		UpdateLayout();
	}

	/// <summary>
	/// Each toolbar and popup menu is told a restore is starting before a fresh snapshot object is
	/// created to receive the data.
	/// </summary>
	private void OnStartDeserializing(object? sender, RoutedEventArgs e) {
		Toolbars.ForEach(x => x.OnStartDeserializing());
		Popups.OfType<PopupMenu>().ForEach(x => x.OnStartDeserializing());
		serializationInfo = new ToolbarManagerSerializationInfo(this);
	}

	public void SaveLayout(Stream stream) {
		SaveLayout(stream, SerializationSettings.Default);
	}

	public void SaveLayout(Stream stream, SerializationSettings settings) {
		SerializationManager.Serialize(this, stream, nameof(ToolbarManager), settings);
	}

	public void RestoreLayout(Stream stream) {
		RestoreLayout(stream, SerializationSettings.Default);
	}

	public void RestoreLayout(Stream stream, SerializationSettings settings) {
		SerializationManager.Deserialize(this, stream, settings);
	}

	public bool IsWindowManager {
		get => isWindowManager;
		set => SetAndRaise(IsWindowManagerProperty, ref isWindowManager, value);
	}

	public bool AllowCustomization {
		get => allowCustomization;
		set => SetAndRaise(AllowCustomizationProperty, ref allowCustomization, value);
	}

	public bool AllowContainerCustomizationMenu {
		get => allowContainerCustomizationMenu;
		set => SetAndRaise(AllowContainerCustomizationMenuProperty, ref allowContainerCustomizationMenu, value);
	}

	public bool AllowDragItems {
		get => mAllowDragItems;
		set => SetAndRaise(AllowDragItemsProperty, ref mAllowDragItems, value);
	}

	public Toolbar? MainMenu {
		get => mainMenu;
		set => SetAndRaise(MainMenuProperty, ref mainMenu, value);
	}

	/// <summary>
	/// Changing IsWindowManager while attached to a visual tree throws, because that flag decides
	/// on which attach step the owner binding happens.
	/// </summary>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if(change.Property == IsWindowManagerProperty && this.IsAttachedToVisualTree()) {
			throw new Exception("IsWindowManager should be set before adding ToolbarManager to visual tree.");
		}
		if(change.Property == MainMenuProperty) {
			OnMainMenuChanged();
		}
	}

	/// <summary>
	/// Ordinary managers bind to their owner as soon as they join the logical tree; window managers
	/// wait for the visual attach below.
	/// </summary>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);
		MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents, ProcessMouseEvents);
		MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
		if(!IsWindowManager) {
			SetAttachedManager();
			UpdateItemsKeyBinding();
		}
	}

	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		// Clears any subscription left from the logical attach before subscribing again, so the
		// handlers are not added twice.
		MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
		MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
		MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents, ProcessMouseEvents);
		MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
		PopupManager.OnAttachedToVisualTree(e);
		if(IsWindowManager) {
			SetAttachedManager();
			UpdateItemsKeyBinding();
		}
		// Posted so floating toolbars reopen after the attach has finished instead of during it.
		Dispatcher.UIThread.Post(ShowFloatingToolbars);
	}

	/// <summary>
	/// Only reopens toolbars that CloseFloatingToolbars marked on the last detach, and clears the
	/// mark so each is reopened once.
	/// </summary>
	void ShowFloatingToolbars() {
		foreach(var item in Toolbars) {
			if(item.DockType == MxToolbarDockType.Floating && item.RestoreFloatingWhenAttached) {
				item.RestoreFloatingWhenAttached = false;
				item.MakeFloating();
			}
		}
	}

	/// <summary>
	/// Floating windows are closed first and marked for restore, then popups, event subscriptions
	/// and the owner binding are released.
	/// </summary>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnDetachedFromVisualTree(e);
		CloseFloatingToolbars();
		PopupManager.OnDetachedFromVisualTree(e);
		MxEventPreProcessManager.Instance.Unsubscribe(this);
		ClearAttachedManager();
	}

	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnDetachedFromLogicalTree(e);
		MxEventPreProcessManager.Instance.Unsubscribe(this);
		ClearAttachedManager();
	}

	/// <summary>
	/// Any toolbar with an open floating window is flagged with RestoreFloatingWhenAttached and its
	/// window closed, so ShowFloatingToolbars can reopen it on the next visual attach.
	/// </summary>
	void CloseFloatingToolbars() {
		foreach(var item in Toolbars) {
			if(item.FloatingWindow != null) {
				item.RestoreFloatingWhenAttached = true;
				item.CloseFloatingWindow(false);
			}
		}
	}

	protected virtual void UpdateItemsKeyBinding() {
		foreach(var item in this.Items) {
			HotKeyManager.UpdateKeyBindings(item);
		}
	}

	/// <summary>
	/// Undoes SetAttachedManager on the stored owner: the attached manager values are cleared, the
	/// hot key client is cleared, and window events are released. Returns early when no owner was
	/// bound.
	/// </summary>
	protected void ClearAttachedManager() {
		if(OwnerControl == null) return;
		SetManager(OwnerControl, null);
		PopupManager.SetPopupManager(OwnerControl, null);
		SelectionManager.SetSelectionManager(OwnerControl, null);
		MxHotKeyManager.SetHotKeyManager(OwnerControl, null);
		HotKeyManager.Client = null;
		OwnerControl = null;
		if(ownerWindow != null) UnsubscribeWindowEvents(ownerWindow);
	}
	ContentControl? OwnerControl { get; set; }
	/// <summary>
	/// A UserControl ancestor is the owner unless IsWindowManager is set; otherwise the Window
	/// ancestor is used. Window events are subscribed whenever a Window ancestor exists, even when
	/// the owner is a UserControl.
	/// </summary>
	protected void SetAttachedManager() {
		var win = this.FindParent<Avalonia.Controls.Window>();
		var uc = this.FindParent<Avalonia.Controls.UserControl>();
		if(win is not null) {
			this.SubscribeWindowEvents(win);
		}
		if(IsWindowManager == false && uc is not null) {
			OwnerControl = uc;
			SetManager(uc, this);
			PopupManager.SetPopupManager(uc, PopupManager);
			SelectionManager.SetSelectionManager(uc, SelectionManager);
			MxHotKeyManager.SetHotKeyManager(uc, HotKeyManager);
			HotKeyManager.Client = uc;
		} else if(win is not null) {
			OwnerControl = win;
			SetManager(win, this);
			PopupManager.SetPopupManager(win, PopupManager);
			SelectionManager.SetSelectionManager(win, SelectionManager);
			MxHotKeyManager.SetHotKeyManager(win, HotKeyManager);
			HotKeyManager.Client = win;
		}
		
	}

	/// <summary>
	/// The previous focus subscription is disposed first so repeated loads do not stack
	/// subscriptions. The routed event's Raised stream reports focus changes from any element, and
	/// each time the selection manager records the element focused under this manager.
	/// </summary>
	protected override void OnLoaded(RoutedEventArgs e) {
		base.OnLoaded(e);
		gotFocusDisposable?.Dispose();
		gotFocusDisposable = InputElement.GotFocusEvent.Raised.Subscribe(x => {
			SelectionManager.RememberLastFocusedItem(this.GetFocusedElement());
		});
	}

	protected override void OnUnloaded(RoutedEventArgs e) {
		base.OnUnloaded(e);
		gotFocusDisposable?.Dispose();
	}
	/// <summary>
	/// Closing the owner window hides the customization window, tells the hot key, popup and
	/// selection managers, closes floating toolbars and stops event preprocessing.
	/// </summary>
	protected virtual void OnWindowClosed(object? sender, EventArgs e) {
		Avalonia.Controls.Window? win = (Avalonia.Controls.Window?)sender;
		if(win is not null) {
			UnsubscribeWindowEvents(win);
		}
		HideCustomizationWindow();
		HotKeyManager.OnWindowClosed();
		PopupManager.OnWindowClosed();
		SelectionManager.OnWindowClosed();
		CloseFloatingToolbars();
		MxEventPreProcessManager.Instance.Unsubscribe(this);
	}

	void UnsubscribeWindowEvents(Avalonia.Controls.Window win) {
		win.Closed -= OnWindowClosed;
		win.Deactivated -= OnWindowDeactivated;
		win.Resized -= OnWindowResized;
		ownerWindow = null;
	}

	void SubscribeWindowEvents(Avalonia.Controls.Window win) {
		ownerWindow = win;
		win.Closed += OnWindowClosed;
		win.Deactivated += OnWindowDeactivated;
		win.Resized += OnWindowResized;
	}



	/// <summary>
	/// Escape first cancels an active toolbar drag, then an item drag. Otherwise the hot key
	/// manager, then the popup manager, get the event, and the first result other than None is
	/// returned. The selection manager's result is not returned.
	/// </summary>
	protected virtual EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
		if(e.GetKey() == Key.Escape) {
			if(DragToolbar is not null) {
				EndDragToolbar();
				return EventPreProcessResult.Processed;
			}
			if(DragItem is not null) {
				EndDragItem();
				return EventPreProcessResult.Processed;
			}
		}
		// Order matters: a hot key match stops the popup and selection managers from seeing the
		// key.
		EventPreProcessResult result = this.HotKeyManager.PreProcessKeyEvents(e);
		if(result != EventPreProcessResult.None) return result;
		result = this.PopupManager.PreProcessKeyEvents(e);
		if(result != EventPreProcessResult.None) return result;
		this.SelectionManager.PreProcessKeyEvents(e);
		return EventPreProcessResult.None;
	}

	/// <summary>
	/// Events that need no early handling are only remembered and returned unprocessed;
	/// ProcessMouseEvents handles them later. Each event is therefore processed by
	/// ProcessMouseEventsCore on only one of the two paths.
	/// </summary>
	protected virtual EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
		if (!CanPreProcess(e)) {
			lastRawPointerEventArgs = new System.WeakReference<RawPointerEventArgs>(e);;
			return EventPreProcessResult.None;
		}
		return ProcessMouseEventsCore(e);
	}
	
	/// <summary>
	/// Runs as the second callback given to SubscribePointerEvents. It processes only the event
	/// remembered by PreProcessMouseEvents, and the finally block clears the reference whatever the
	/// outcome.
	/// </summary>
	protected virtual EventPreProcessResult ProcessMouseEvents(RawPointerEventArgs e) {
		try {
			// Nothing was deferred, or a different event was deferred, so this event was already
			// handled in preprocessing or was never meant for this path.
			if (lastRawPointerEventArgs == null ||
			    (lastRawPointerEventArgs.TryGetTarget(out var args) && args != e)) {
				return EventPreProcessResult.None;
			}
			return ProcessMouseEventsCore(e);
		}
		finally {
			lastRawPointerEventArgs = null;
		}
	}

	/// <summary>
	/// A toolbar drag takes all pointer input. An item drag takes the button release, while pointer
	/// moves during the drag still pass to the checks below.
	/// </summary>
	private EventPreProcessResult ProcessMouseEventsCore(RawPointerEventArgs e) {
		if(DragToolbar is not null) {
			return CheckProcessToolbarDragOperations(e);
		}
		if(DragItem is not null) {
			EventPreProcessResult result = CheckProcessToolbarItemDragOperations(e);
			if(result != EventPreProcessResult.None) return result;
		}
		// While the customization window is visible, an interaction in this manager's window or a
		// container's window that hits no toolbar item leaves navigation and is swallowed.
		if(CustomizationWindow is not null && CustomizationWindow.IsVisible) {
			RawPointerEventType etype = e.GetEventType();
			Window root = MxLayoutHelper.GetRootWindow(e.GetVisualRoot());
			if(IsWindowBelongsToCustomization(root) == false) {
				if(IsInteractionEvent(etype)) {
					if(GetHitItem(e) == null) {
						this.SelectionManager.DeactivateNavigation();
						e.SetHandled(true);
						return EventPreProcessResult.ProcessedExit;
					}
				}
			}
		}
		// Tooltips always see the event. The popup and selection managers both run, and the larger
		// of their two results is returned.
		ToolTipManager.PreProcessMouseEvents(e);
		var popupResult = PopupManager.PreProcessMouseEvents(e);
		var selectionResult = SelectionManager.PreProcessMouseEvents(e);
		if(selectionResult > popupResult) popupResult = selectionResult;
		return popupResult;
	}

	/// <summary>
	/// Toolbar drags, a visible customization window and the selection manager's own check are the
	/// cases that need the event before normal input handling.
	/// </summary>
	private bool CanPreProcess(RawPointerEventArgs e) {
		if (DragToolbar is not null) {
			return true;
		}

		if (CustomizationWindow is not null && CustomizationWindow.IsVisible) {
			return true;
		}

		return SelectionManager.CanPreProcessMouseEvents(e);
	}

	/// <summary>
	/// Returns false for the manager's own top-level window or any container's top-level window,
	/// and true for any other window, including null.
	/// </summary>
	bool IsWindowBelongsToCustomization(Window? cw) {
		Window? ownerWindow = this.GetTopLevel() as Window;
		if(ownerWindow != null && cw == ownerWindow)
			return false;
		foreach(var item in Containers) {
			Window? win = item.GetTopLevel() as Window;
			if(win != null && cw == win)
				return false;
		}
		return true;
	}
	/// <summary>
	/// Hit tests the popup root or window the event came from at the event position and walks up to
	/// the nearest ToolbarItem, or returns null.
	/// </summary>
	ToolbarItem? GetHitItem(RawPointerEventArgs e) {
		IInputElement? hit = null;
		var pr = e.GetVisualRoot() as PopupRoot;
		if(pr != null) {
			hit = pr.InputHitTest(e.GetPosition());
		}
		else {
			var win = e.GetVisualRoot() as Window;
			if(win is not null) {
				hit = win.InputHitTest(e.GetPosition());
			}
		}
		if(hit == null) return null;
		return (hit as StyledElement).FindParent<ToolbarItem>();
	}
	/// <summary>
	/// The range test relies on RawPointerEventType declaring all button down and up values between
	/// LeftButtonDown and XButton2Up.
	/// </summary>
	protected bool IsInteractionEvent(RawPointerEventType et) {
		return et >= RawPointerEventType.LeftButtonDown && et <= RawPointerEventType.XButton2Up ||
				et == RawPointerEventType.Wheel ||
				et == RawPointerEventType.NonClientLeftButtonDown;
	}

	/// <summary>
	/// Release ends the drag, movement moves the toolbar, and all other event types are left
	/// unprocessed.
	/// </summary>
	protected virtual EventPreProcessResult CheckProcessToolbarDragOperations(RawPointerEventArgs e) {
		if(e.GetEventType() == RawPointerEventType.LeftButtonUp) {
			EndDragToolbar();
			return EventPreProcessResult.Processed;
		}
		if(e.GetEventType() == RawPointerEventType.Move) {
			OnDragToolbar(e);
			return EventPreProcessResult.Processed;
		}
		return EventPreProcessResult.None;
	}


	/// <summary>
	/// Unlike toolbar drags, a move returns None, so ProcessMouseEventsCore goes on with tooltip,
	/// popup and selection handling.
	/// </summary>
	protected virtual EventPreProcessResult CheckProcessToolbarItemDragOperations(RawPointerEventArgs e) {
		if(e.GetEventType() == RawPointerEventType.LeftButtonUp) {
			EndDragItem();
			return EventPreProcessResult.Processed;
		}
		if(e.GetEventType() == RawPointerEventType.Move) {
			OnDragToolbarItem(e);
			// OnDragToolbarItem has already updated the preview and drop targets for this move.
			return EventPreProcessResult.None;
		}
		return EventPreProcessResult.None;
	}

	protected internal void EndDragToolbar() {
		this.DragToolbar = null;
	}
	/// <summary>
	/// Commits an item drop. With a target item, the dragged item is moved before or after it
	/// according to the drop indicator. With a target holder, the item is appended to it. Without a
	/// target, or when the item is dropped on itself, it stays where it is. DragItem is cleared in
	/// every case.
	/// </summary>
	protected internal void EndDragItem() {
		if(this.DragItem?.Holder is null) {
			this.DragItem = null;
			return;
		}
		if(DropTargetItem?.Holder is not null) {
			if(DropTargetItem == DragItem) {
				DragItem = null;
				return;
			}
			// Removing before taking the index keeps same-holder moves correct: with items
			// A,B,C,D, dragging A to After C gives B,C,D, index of C is 1, plus one is 2, and the
			// result is B,C,A,D.
			DragItem.Holder.Items.Remove(DragItem);
			int dropIndex = DropTargetItem.Holder.Items.IndexOf(DropTargetItem);
			if(DropTargetItem.Holder.DropIndicator is not null && DropTargetItem.Holder.DropIndicator.TargetPosition == DropTargetPosition.After)
				dropIndex++;
			// Locals are captured because DragItem is cleared at the end of this method, before
			// the posted insert runs.
			var dti = DropTargetItem;
			var di = DragItem;
			// Inserts into a popup menu are posted at Default priority instead of being done at
			// once.
			if(dti.GetRootHolder() is PopupMenu) {
				Dispatcher.UIThread.Post(() => dti.Holder!.Items.Insert(dropIndex, di), DispatcherPriority.Default);
			} else {
				dti.Holder!.Items.Insert(dropIndex, DragItem);
			}
		}
		else if(DropTargetItemsHolder is not null) {
			// Dropping on a toolbar or menu area rather than an item appends the item at the end.
			DragItem.Holder.Items.Remove(DragItem);
			DropTargetItemsHolder.Items.Add(DragItem);
		}
		this.DragItem = null;
	}
	protected virtual void OnDragToolbar(RawPointerEventArgs e) {
		if(DragToolbar == null)
			return;
		if(DragToolbar.DockType == MxToolbarDockType.Floating)
			DragFloatingToolbar(e);
		else
			DragDockedToolbar(e);
	}
	/// <summary>
	/// Moves the preview window to the pointer, then finds a target. A popup under the pointer
	/// wins. With no container under the pointer the preview shows Remove and targets are cleared.
	/// Otherwise the container's calculator chooses a toolbar, item or menu target.
	/// </summary>
	protected virtual void OnDragToolbarItem(RawPointerEventArgs e) {
		if(DragItem == null)
			return;
		PixelPoint screenPoint = e.GetVisualRoot().PointToScreen(e.GetPosition());
		DragItemWindow.Move(screenPoint);
		// Popup menus are checked before containers so an item can be dropped into an open menu
		// lying over a toolbar.
		var popup = PopupManager.GetPopupByPoint(e);
		if (popup != null) {
			DragItemOverPopup(popup, screenPoint);
			return;
		}
		ToolbarContainerControl? cont = this.GetDockContainterFromPoint(screenPoint, false);
		if(cont == null) {
			DragItemWindow.State = ToolbarItemDragWindow.DragItemState.Remove;
			ClearDropTargets();
			return;
		}
		ToolbarContainerLayoutPanel? panel = cont.PanelCore;
		if(panel != null) {
			// Drop info is skipped while the container panel awaits layout, leaving the previous
			// targets as they were.
			if(!panel.IsMeasureValid || !panel.IsArrangeValid)
				return;
		}
		Point clientPoint = cont.PointToClient(screenPoint);
		// An item target also sets the holder's drop indicator to the Before or After side
		// reported by the calculator.
		var info = cont.Calculator?.GetItemDropInfo(clientPoint);
		if(info != null) {
			this.DragItemWindow.State = ToolbarItemDragWindow.DragItemState.Move;
			if(info.Type == ToolbarItemDropTargetType.Toolbar && info.Toolbar != null) {
				DropTargetItem = null;
				DropTargetItemsHolder = info.Toolbar;
			} else if(info.Type == ToolbarItemDropTargetType.Item && info.Item != null) {
				DropTargetItemsHolder = null;
				DropTargetItem = info.Item;
				if(DropTargetItem.Holder?.DropIndicator is not null) {
					DropTargetItem.Holder.DropIndicator.TargetPosition = info.Position;
				}
			} else if(info.Type == ToolbarItemDropTargetType.Menu && info.Menu != null) {
				DropTargetItem = null;
				DropTargetItemsHolder = info.Menu;
			}
		} else {
			DropTargetItem = null;
			DropTargetItemsHolder = null;
		}
	}

	/// <summary>
	/// Picks the menu item whose bounds contain the pointer and sets Before or After by its
	/// vertical midpoint; with no item hit, the whole menu becomes the holder target.
	/// </summary>
	void DragItemOverPopup(IPopup popup, PixelPoint screenPoint) {
		PopupMenu? draggedPopup = popup as PopupMenu;
		if (draggedPopup != null && draggedPopup.LayoutPanel != null) {
			Point clientPoint = draggedPopup.LayoutPanel.PointToClient(screenPoint);
			foreach (var item in draggedPopup.LayoutPanel.Children.OfType<ToolbarItem>()) {
				if (item.Bounds.Contains(clientPoint)) {
					DropTargetItemsHolder = null;
					DropTargetItem = item;
					if (item.Holder?.DropIndicator != null) {
						// For an item with Y 20 and height 24 the midpoint is 32, so a pointer at
						// Y 35 drops After and one at Y 30 drops Before.
						item.Holder.DropIndicator.TargetPosition = clientPoint.Y > item.Bounds.Y + item.Bounds.Height / 2 
							                                   ? DropTargetPosition.After
							                                   : DropTargetPosition.Before;
					}
					return;
				}
			}
			DropTargetItem = null;
			DropTargetItemsHolder = draggedPopup;
		}
	}
	/// <summary>
	/// Each of the two drop targets notifies the old and new target only when its value actually
	/// changes. The drop code keeps just one of them set at a time.
	/// </summary>
	ToolbarItem? dropTargetItem;
	IToolbarItemsHolder? dropTargetItemsHolder;
	protected internal ToolbarItem? DropTargetItem {
		get => dropTargetItem;
		protected set {
			if(DropTargetItem == value) return;
			ToolbarItem? prev = DropTargetItem;
			dropTargetItem = value;
			OnDropTargetItemChanged(prev);
		}
	}

	void OnDropTargetItemChanged(ToolbarItem? prev) {
		if(prev != null)
			prev.OnDragLeave();
		if(DropTargetItem != null)
			DropTargetItem.OnDragEnter();
	}
	/// <summary>
	/// The previous holder hides its drop highlight before the new one shows it.
	/// </summary>
	protected internal IToolbarItemsHolder? DropTargetItemsHolder {
		get => dropTargetItemsHolder;
		protected set {
			if(DropTargetItemsHolder == value) return;
			IToolbarItemsHolder? prev = DropTargetItemsHolder;
			dropTargetItemsHolder = value;
			OnDropTargetToolbarChanged(prev);
		}
	}
	void OnDropTargetToolbarChanged(IToolbarItemsHolder? prev) {
		if(prev != null)
			prev.ShowDropTarget(false);
		if(DropTargetItemsHolder != null)
			DropTargetItemsHolder.ShowDropTarget(true);
	}


	/// <summary>
	/// Outside every container, the floating window follows the pointer. Over a container, the
	/// toolbar is docked into the row and column found at the point, or into a new row if none is
	/// found, and the container is remembered as LastDockedContainer.
	/// </summary>
	protected internal virtual void DragFloatingToolbar(RawPointerEventArgs e) {
		if(DragToolbar is null || DragToolbar.FloatingWindow is null)
			return;
		PixelPoint screenPoint = e.GetVisualRoot().PointToScreen(e.GetPosition());
		ToolbarContainerControl? cont = this.GetDockContainterFromPoint(screenPoint, false);
		// Container hit testing here uses client bounds rather than drop area bounds.
		if(cont is null) {
			DragToolbar.FloatingWindow.Move(e.GetVisualRoot().PointToScreen(e.GetPosition()));
			return;
		}
		ToolbarContainerLayoutPanel? panel = cont.PanelCore;
		if(panel is not null) {
			if(!panel.IsMeasureValid || !panel.IsArrangeValid)
				return;
		}
		Point clientPoint = cont.PointToClient(screenPoint);
		var layoutInfo = cont.Calculator?.GetLayoutInfoByPoint(clientPoint);
		if(layoutInfo == null)
			layoutInfo = cont.Calculator?.InserRowAtPoint(clientPoint);
		// The toolbar leaves any container and its floating window relayouts before the toolbar is
		// added to the target container.
		DragToolbar.Container = null;
		DragToolbar.FloatingWindow.UpdateLayout();
		if(layoutInfo is not null) {
			this.DragToolbar.Row = layoutInfo.Row;
			this.DragToolbar.Column = layoutInfo.Column;
			this.DragToolbar.Position = layoutInfo.Position;
		}
		cont.AddToolbar(DragToolbar);
		DragToolbar.LastDockedContainer = cont;
	}
	/// <summary>
	/// Leaving every drop area undocks the toolbar into floating mode unless the pointer is still
	/// inside its current container's client bounds. Otherwise the current container's calculator
	/// repositions the toolbar using a panel-relative point and the drag offset.
	/// </summary>
	protected virtual void DragDockedToolbar(RawPointerEventArgs e) {
		if(DragToolbar is null)
			return;
		PixelPoint screenPoint = e.GetVisualRoot().PointToScreen(e.GetPosition());
		// Checks the drop areas first, so the toolbar keeps tracking inside its container while
		// the pointer is over any drop area.
		ToolbarContainerControl? newCont = this.GetDockContainterFromPoint(screenPoint);
		if(newCont is null) {
			// Staying within the current container's client bounds but outside its drop area
			// leaves the layout as it is.
			if(this.GetDockContainterFromPoint(screenPoint, false) == DragToolbar.Container)
				return;
			var previousTopLevel = DragToolbar.GetTopLevel();
			DragToolbar.LastDockedContainer = DragToolbar.Container;
			DragToolbar.Container = null;
			
			if (previousTopLevel is Avalonia.Controls.Window win)
			{
				win.UpdateLayout();	
			}
			
			
			DragToolbar.DockType = MxToolbarDockType.Floating;
			return;
		}
		// Stays at the origin when the toolbar has no container or panel.
		Point clientPoint = default;
		ToolbarContainerLayoutPanel? panel = DragToolbar.Container?.PanelCore;
		if(DragToolbar.Container != null && panel != null)
			clientPoint = panel.PointToClient(e.GetVisualRoot().PointToScreen(e.GetPosition()));
		DragToolbar.Container?.Calculator?.UpdateLayoutInfo(DragToolbar, clientPoint, DragToolbar.DragOffset);
	}
	/// <summary>
	/// Returns null when the manager has no Window ancestor. Floating containers and panels outside
	/// a visual tree are skipped. A point counts as inside by panel-relative DropAreaBounds or
	/// container-relative ClientBounds. The first match in collection order wins.
	/// </summary>
	protected ToolbarContainerControl? GetDockContainterFromPoint(PixelPoint screenPoint, bool usePanelBounds = true) {
		var window = this.FindParent<Window>();
		if(window is null) {
			return null;
		}
		int containersCount = Containers.Count;
		for(int i = 0; i < containersCount; i++) {
			ToolbarContainerLayoutPanel? panel = Containers[i].PanelCore;
			if (Containers[i].IsFloatingContainer) {
				continue;
			}
			if (panel == null || Avalonia.VisualTree.VisualExtensions.GetVisualRoot(panel) == null) {
				continue;
			}

			if (usePanelBounds) {
				Point panelPoint = panel.PointToClient(screenPoint);
				if(Containers[i].DropAreaBounds.Contains(panelPoint))
					return Containers[i];
			}
			else {
				Point contPoint = Containers[i].PointToClient(screenPoint);
				if(Containers[i].ClientBounds.Contains(contPoint))
					return Containers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A new drag replaces the current toolbar only when no drag is active or the current toolbar
	/// is not dragging.
	/// </summary>
	protected internal void StartDragToolbar(Toolbar mxToolbar) {
		if(DragToolbar == null || !DragToolbar.IsDragging)
			DragToolbar = mxToolbar;
	}
	ToolbarItem? dragItem;
	/// <summary>
	/// Setting the same item again does nothing, so the start and end drag effects run once per
	/// change.
	/// </summary>
	public ToolbarItem? DragItem {
		get => dragItem;
		set {
			if(DragItem == value) return;
			ToolbarItem? prev = DragItem;
			dragItem = value;
			OnDragItemChanged(prev);
		}
	}
	/// <summary>
	/// The previous item stops dragging. A new item closes popups through OnStartDragItem, shows
	/// the preview and is flagged as dragging. Null clears the drop targets and hides the preview.
	/// </summary>
	protected virtual void OnDragItemChanged(ToolbarItem? prev) {
		if(prev != null)
			prev.IsDragging = false;
		DragItemWindow.Item = DragItem;
		if(DragItem != null) {
			PopupManager.OnStartDragItem();
			DragItemWindow.ShowPreview();
			DragItem.IsDragging = true;
		} else {
			ClearDropTargets();
			DragItemWindow.Hide();
		}
	}

	private void ClearDropTargets() {
		DropTargetItem = null;
		DropTargetItemsHolder = null;
	}
	/// <summary>
	/// Created on first read and reused afterwards.
	/// </summary>
	ToolbarItemDragWindow? dragItemWindow;
	protected internal ToolbarItemDragWindow DragItemWindow {
		get {
			if(dragItemWindow == null)
				dragItemWindow = new ToolbarItemDragWindow();
			return dragItemWindow;
		}
	}
	/// <summary>
	/// Changes call OnEndDrag on the previous toolbar, then OnStartDrag on the new one; setting the
	/// same value does nothing.
	/// </summary>
	Toolbar? dragToolbar;
	protected internal Toolbar? DragToolbar {
		get => dragToolbar;
		set {
			if(DragToolbar == value) return;
			Toolbar? prevDragToolbar = DragToolbar;
			dragToolbar = value;
			OnDragToolbarChanged(prevDragToolbar);
		}
	}
	protected virtual void OnDragToolbarChanged(Toolbar? prevDragToolbar) {
		if(prevDragToolbar is not null)
			prevDragToolbar.OnEndDrag();
		if(DragToolbar is not null)
			DragToolbar.OnStartDrag();
	}
	#region Components

	ToolbarManagerItemCollection items;
	public ToolbarManagerItemCollection Items { get { return items; } }

	ToolbarCollection toolbars;
	public ToolbarCollection Toolbars { get { return toolbars; } }

	PopupCollection popups;
	public PopupCollection Popups { get { return popups; } }
	OpenedPopupsCollection IOpenedPopupsHolder.OpenedPopups => PopupManager.OpenedPopups;

	ToolbarContainerCollection containers;
	public ToolbarContainerCollection Containers { get { return containers; } }
	/// <summary>
	/// Returns the first container whose dock type matches, or null.
	/// </summary>
	public ToolbarContainerControl? GetContainer(MxToolbarDockType type) {
		return Containers.FirstOrDefault(c => Toolbar.ToToolbarDockType(c) == type);
	}
	/// <summary>
	/// Matches on Name, not SerializationName, and returns the first match or null.
	/// </summary>
	public Toolbar? GetToolbar(string name) {
		return Toolbars.FirstOrDefault(t => t.Name == name);
	}

	TimerManager timerManager;
	protected internal TimerManager TimerManager {
		get { return timerManager; }
	}
	ToolTipManager toolTipManager;
	protected internal ToolTipManager ToolTipManager {
		get { return toolTipManager; }
	}

	KeyTipManager keyTipManager;
	protected internal KeyTipManager KeyTipManager {
		get { return keyTipManager; }
	}

	PopupManager popupManager;
	protected internal PopupManager PopupManager {
		get { return popupManager; }
	}
	SelectionManager selectionManager;
	protected internal SelectionManager SelectionManager {
		get { return selectionManager; }
	}
	protected internal bool IsInNavigationMode {
		get { return SelectionManager.IsInNavigationMode; }
	}

	MxHotKeyManager hotkeyManager;
	protected internal MxHotKeyManager HotKeyManager {
		get { return hotkeyManager; }
	}
	#endregion

	/// <summary>
	/// Resolves the inherited manager. If there is none, a manager from the factory, or a default
	/// one, is attached as a logical child of the nearest UserControl, or else of the Window, and
	/// marked as that owner's manager. Returns null when the control has neither ancestor.
	/// </summary>
	public static ToolbarManager? FindManager(Control control, Func<ToolbarManager>? toolbarManagerFactory = null) {
		var manager = control.FindParent<ToolbarManager>(ManagerProperty);
		if(manager is null) {
			var uc = control.FindParent<UserControl>();
			var win = control.FindParent<Window>();
			if(uc is not null || win is not null) {
				manager = toolbarManagerFactory?.Invoke() ?? new ToolbarManager();
				if(uc is not null) {
					SetManager(uc, manager);
					manager.AttachToLogicalTree(uc);
				}
				else if(win is not null) {
					SetManager(win, manager);
					manager.AttachToLogicalTree(win);
				}
				return manager;
			}
		}
		return manager;
	}
	/// <summary>
	/// Deactivating or resizing the owner window leaves keyboard navigation and closes all popups.
	/// </summary>
	void OnWindowDeactivated(object? sender, EventArgs e) {
		SelectionManager.DeactivateNavigation();
		PopupManager.CloseAll();
	}
	void OnWindowResized(object? sender, WindowResizedEventArgs e) {
		SelectionManager.DeactivateNavigation();
		PopupManager.CloseAll();
	}

	protected virtual void AttachToLogicalTree(Control c) {
		((ISetLogicalParent)this).SetParent(c);
	}
	internal void DetachFromLogicalTree() {
		((ISetLogicalParent)this).SetParent(null);
	}

	/// <summary>
	/// Picks the first toolbar in MainMenu mode, or null when there is none.
	/// </summary>
	protected internal void UpdateMainMenu() {
		MainMenu = Toolbars.FirstOrDefault(t => t.DisplayMode == ToolbarDisplayMode.MainMenu);
	}
	/// <summary>
	/// Keeps MainMenu mode on at most the current main menu by putting every other toolbar in that
	/// mode back to Default.
	/// </summary>
	protected virtual void OnMainMenuChanged() {
		if(MainMenu is not null)
			MainMenu.DisplayMode = ToolbarDisplayMode.MainMenu;
		foreach(var item in Toolbars) {
			if(item.DisplayMode == ToolbarDisplayMode.MainMenu && item != MainMenu)
				item.DisplayMode = ToolbarDisplayMode.Default;
		}
	}
	public event Action<ToolbarManager, PreviewHotKeyEventArgs>? PreviewHotKey;

	/// <summary>
	/// Refused while this manager's main menu, or that of any ancestor manager, is activated.
	/// Otherwise the instance PreviewHotKey and then the global preview run, and a Cancel from
	/// either refuses the key.
	/// </summary>
	internal bool AllowHotKey(MxKeyBinding keyBinding) {
		if(IsMainMenuActivated)
			return false;
		if(this.FindParent<ToolbarManager>(t => t.IsMainMenuActivated) is not null)
			return false;
		var ee = new PreviewHotKeyEventArgs() { KeyBinding = keyBinding };
		PreviewHotKey?.Invoke(this, ee);
		if(ee.Cancel) return false;
		MxEventPreProcessManager.Instance.RaisePreviewHotKey(this, ee);
		if(ee.Cancel) return false;
		return true;
	}

	/// <summary>
	/// Both the instance event and the global one are always raised; the caller inspects the
	/// arguments afterwards.
	/// </summary>
	internal void PreProcessAccessKey(PreviewAccessKeyEventArgs e) {
		this.PreviewAccessKey?.Invoke(this, e);
		MxEventPreProcessManager.Instance.RaisePreviewAccessKey(this, e);
	}
	public event Action<ToolbarManager, PreviewAccessKeyEventArgs>? PreviewAccessKey;
	protected internal Zenlavo.AvaloniaUI.Controls.Bars.Customization.CustomizationWindow? CustomizationWindow { get; private set; }
	/// <summary>
	/// True while the customization window is visible or an item is being dragged.
	/// </summary>
	protected internal bool CustomizationMode => CustomizationWindow is not null && CustomizationWindow.IsVisible || DragItem is not null;
	/// <summary>
	/// One customization window is created and reused until it closes. Toolbar customization
	/// buttons are disabled while it is shown. The owner defaults to the manager's top-level
	/// window, and the window is shown without an owner if there is none.
	/// </summary>
	public void ShowCustomizationWindow(Window? ownerWindow = null) {
		if(CustomizationWindow == null) {
			CustomizationWindow = new CustomizationWindow(this);
			CustomizationWindow.Closed += OnCustomizationWindowClosed;
		}
		SetToolbarsCustomizationButtonEnabledState(false);
		if(ownerWindow == null)
			ownerWindow = this.GetTopLevel() as Window;
		if(ownerWindow != null) {
			CustomizationWindow.Show(ownerWindow);
		} else {
			CustomizationWindow.Show();
		}
	}

	private void SetToolbarsCustomizationButtonEnabledState(bool value) {
		foreach(var toolbar in Toolbars) {
			if(toolbar.CustomizationButton != null)
				toolbar.CustomizationButton.IsEnabled = value;
		}
	}

	/// <summary>
	/// Closing raises Closed, which drops the window so the next show creates a new one; hiding
	/// keeps the instance.
	/// </summary>
	internal void CloseCustomizationWindow() {
		SetToolbarsCustomizationButtonEnabledState(true);
		CustomizationWindow?.Close();
	}

	public void HideCustomizationWindow() {
		SetToolbarsCustomizationButtonEnabledState(true);
		CustomizationWindow?.Hide();
	}
	/// <summary>
	/// Buttons are re-enabled and the handler removed before the reference is cleared.
	/// </summary>
	void OnCustomizationWindowClosed(object? sender, EventArgs e) {
		SetToolbarsCustomizationButtonEnabledState(true);
		if(CustomizationWindow is not null) {
			CustomizationWindow.Closed -= OnCustomizationWindowClosed;
			CustomizationWindow = null;
		}
	}

	protected internal void RaisePreviewAccessKey(PreviewAccessKeyEventArgs ee) {
		PreviewAccessKey?.Invoke(this, ee);
	}

	/// <summary>
	/// False whenever no main menu is set.
	/// </summary>
	public bool IsMainMenuActivated => MainMenu is not null && MainMenu.IsMainMenuActivated;

	internal RibbonControl? Ribbon { get; set; }
	/// <summary>
	/// Only an editor that belongs to this manager's Items receives PostEditor; focus elsewhere is
	/// ignored.
	/// </summary>
	public void PostEditor() {
		var focused = this.GetFocusManager()?.GetFocusedElement() as Visual;
		if(focused is not null) {
			ToolbarEditorItem? item = focused.FindParent<ToolbarEditorItem>();
			if(item is not null && Items.Contains(item))
				item.PostEditor();
		}
	}
}
