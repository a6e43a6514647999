/*
 * Implements a popup menu that hosts toolbar items. The control owns a Popup whose child is the
 * menu itself, and it hands opening, closing and their events to a PopupBehaviorHelper. Items come
 * from either ItemsSource or the Items collection and are fed into a PopupMenuControl, which the
 * template's PART_ItemsPresenter displays. IsOpen stays in step with the real popup in both
 * directions: changing the property opens or closes the popup, and the helper's opened and closed
 * callbacks write the property back. Each measure pass tracks the popup host, and whenever that
 * host moves or loads, the popup offsets are recomputed from the shadow offset. Keyboard
 * navigation goes through a PopupMenuNavigation over a lazily built list of containers, and
 * serialization keeps a PopupMenuSerializationInfo only between the start and end events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
	/// <summary>
	/// Implements IPopup so the shared PopupBehaviorHelper can drive it, and ICustomHitTest so that
	/// pointer hits can be limited to the inner border part of the template.
	/// </summary>
	public class PopupMenu : TemplatedControl, IToolbarItemsHolder, IPopup, INavigatable, ICustomHitTest {
		public static readonly DirectProperty<PopupMenu, ToolbarManager> ManagerProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, ToolbarManager>(nameof(Manager), o => o.Manager, (o, value) => o.Manager = value);

		public static readonly DirectProperty<PopupMenu, PlacementMode> PlacementModeProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, PlacementMode>(nameof(PlacementMode), o => o.PlacementMode, (o, value) => o.PlacementMode = value, PlacementMode.BottomEdgeAlignedLeft);

		public static readonly DirectProperty<PopupMenu, PopupAnchor> PlacementAnchorProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, PopupAnchor>(nameof(PlacementAnchor), o => o.PlacementAnchor, (o, value) => o.PlacementAnchor = value, PopupAnchor.TopLeft);

		public static readonly DirectProperty<PopupMenu, PopupGravity> PlacementGravityProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, PopupGravity>(nameof(PlacementGravity), o => o.PlacementGravity, (o, v) => o.PlacementGravity = v, PopupGravity.BottomRight);

		public static readonly DirectProperty<PopupMenu, Control> PlacementTargetProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, Control>(nameof(PlacementTarget), o => o.PlacementTarget, (o, v) => o.PlacementTarget = v);

		public static readonly DirectProperty<PopupMenu, Rect?> PlacementRectProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, Rect?>(nameof(PlacementRect), o => o.PlacementRect, (o, v) => o.PlacementRect = v, default);

		/// <summary>
		/// Binds two-way by default, so a bound source both opens the menu and learns when it
		/// closes on its own, because OnPopupClosed writes false back.
		/// </summary>
		public static readonly DirectProperty<PopupMenu, bool> IsOpenProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, bool>(nameof(IsOpen), o => o.IsOpen, (o, v) => o.IsOpen = v, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

		public static readonly StyledProperty<Point> ShadowOffsetProperty =
			AvaloniaProperty.Register<PopupMenu, Point>(nameof(ShadowOffset));

		public static readonly DirectProperty<PopupMenu, ToolbarItemCollection> ItemsProperty =
			Toolbar.ItemsProperty.AddOwner<PopupMenu>(o => o.Items);

		public static readonly DirectProperty<PopupMenu, IEnumerable> ItemsSourceProperty =
			Toolbar.ItemsSourceProperty.AddOwner<PopupMenu>(o => o.ItemsSource, (o, value) => o.ItemsSource = value);

		public static readonly DirectProperty<ToolbarItemGroup, int> ItemCountProperty = 
			ItemsControl.ItemCountProperty.AddOwner<ToolbarItemGroup>(x => x.ItemCount);

		public static readonly DirectProperty<PopupMenu, bool> ShowHeaderProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, bool>(nameof(ShowHeader), o => o.ShowHeader, (o, value) => o.ShowHeader = value);

		public static readonly DirectProperty<PopupMenu, bool> ShowIconStripProperty =
			AvaloniaProperty.RegisterDirect<PopupMenu, bool>(nameof(ShowIconStrip), o => o.ShowIconStrip, (o, value) => o.ShowIconStrip = value, true);

		public static readonly DirectProperty<PopupMenu, object> HeaderProperty = AvaloniaProperty.RegisterDirect<PopupMenu, object>(
			nameof(Header), o => o.Header, (o, value) => o.Header = value);

		public static readonly StyledProperty<int> ContentRightIndentProperty =
			AvaloniaProperty.Register<PopupMenu, int>(nameof(ContentRightIndent), 0);

		public static readonly DirectProperty<PopupMenu, string> MenuNameProperty = AvaloniaProperty.RegisterDirect<PopupMenu, string>(
			nameof(MenuName), o => o.MenuName, (o, v) => o.MenuName = v);

		/// <summary>
		/// Non-null only between the start and end of serializing or deserializing. It also lets
		/// OnStartDeserializing detect a second start and return early.
		/// </summary>
		PopupMenuSerializationInfo serializationInfo;
		/// <summary>
		/// Set when the helper's factory creates a ToolbarManager for this menu. It marks that
		/// manager as owned here, so OnOwnerDetachedFromLogicalTree tears it down.
		/// </summary>
		bool isInternalToolbarManager;
		bool isOpen;
		Rect? placementRect;
		Control plTarget;
		PopupGravity plGravity = PopupGravity.BottomRight;
		string mMenuName;
		ToolbarItemCollection items;
		bool showHeader;
		bool showIconStrip = true;
		object header;
		IEnumerable itemsSource;
		PopupAnchor plAnchor = PopupAnchor.TopLeft;
		PlacementMode placementMode = PlacementMode.BottomEdgeAlignedLeft;
		ToolbarManager manager;
		PopupBehaviorHelper helper;
		PopupBasePopup popup;
		Control ownerControl;
		object popupHost;
		/// <summary>
		/// Re-entrancy guard for OnPopupHostPositionChanged while that method writes the popup
		/// offsets.
		/// </summary>
		bool _inSetShadowOffset = false;
		Panel popupInnerBorder;
		/// <summary>
		/// Cache for NavigatableList. It is null until first read and is cleared again by
		/// ResetNavigatableList.
		/// </summary>
		List<INavigationItem> navigatableList;
		/// <summary>
		/// Focusable by default so the menu can take focus itself; FocuseContentCore focuses the
		/// popup child, which is this control.
		/// </summary>
		static PopupMenu() {
			ClipToBoundsProperty.OverrideDefaultValue<PopupMenu>(true);
			FocusableProperty.OverrideDefaultValue<PopupMenu>(true);
		}
		/// <summary>
		/// Order matters here. Items must exist before PopupMenuControl reads them through
		/// UpdateItemsSource, and the popup must exist before the helper is created and before
		/// Child is assigned.
		/// </summary>
		public PopupMenu() {
			items = new ToolbarItemCollection(this);
			items.CollectionChanged += OnItemsCollectionChanged;
			PopupMenuControl = new PopupMenuControl(this);
			// ItemsSource is still null at this point, so PopupMenuControl starts out showing the
			// Items collection.
			UpdateItemsSource();
			popup = CreatePopupCore();
			helper = CreatePopupHelper();
			Navigation = CreateNavigation();
			PopupCore.Child = this;
			AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing);
			AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing);
			AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing);
			AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing);
			AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties);
			// Tunnel routing lets PreviewKeyDown see each key before the focused item inside the
			// menu does.
			AddHandler(PopupMenu.KeyDownEvent, PreviewKeyDown, RoutingStrategies.Tunnel);
		}
		/// <summary>
		/// Empty hook for subclasses. It runs on every change to Items.
		/// </summary>
		protected virtual void OnItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
		}
		#region Serialization
		public string SerializationName { get; set; }
		/// <summary>
		/// Routed serialization events also arrive from descendants, so the property is added only
		/// when the event was raised for this menu itself.
		/// </summary>
		void OnSerializeProperties(object sender, SerializePropertiesEventArgs e) {
			if (e.OriginalSource == this) {
				e.AddSerializableProperty("SerializationInfo", SerializationVisibility.Content);
			}
		}
		void OnEndSerializing(object sender, RoutedEventArgs e) {
			serializationInfo = null;
		}
		public object SerializationInfo {
			get {
				return serializationInfo;
			}
		}
		/// <summary>
		/// Falls back to Name when no serialization name is set, then snapshots the current Items
		/// into the info object.
		/// </summary>
		void OnStartSerializing(object sender, RoutedEventArgs e) {
			if (string.IsNullOrEmpty(SerializationName))
				SerializationName = Name;
			serializationInfo = new PopupMenuSerializationInfo(this);
			serializationInfo.SerializationName = SerializationName;
			serializationInfo.Items.AddRange(Items);
		}
		/// <summary>
		/// Restores the name read back by the deserializer, then drops the info so the next run
		/// starts fresh.
		/// </summary>
		void OnEndDeserializing(object sender, RoutedEventArgs e) {
			if (serializationInfo != null)
				SerializationName = serializationInfo.SerializationName;
			serializationInfo = null;
		}
		void OnStartDeserializing(object sender, RoutedEventArgs e) {
			OnStartDeserializing();
		}
		/// <summary>
		/// Reachable both from the routed event and directly. The null check keeps a second call
		/// from clearing Items again. Items are cleared so that deserialized items replace the
		/// current ones rather than being appended to them.
		/// </summary>
		internal void OnStartDeserializing() {
			if (serializationInfo != null)
				return;
			if (string.IsNullOrEmpty(SerializationName))
				SerializationName = Name;
			Items.Clear();
			serializationInfo = new PopupMenuSerializationInfo(this);
		}
		#endregion
		#region IPopup
		public bool IsOpen {
			get { return isOpen; }
			set { SetAndRaise(IsOpenProperty, ref isOpen, value); }
		}
		public Rect? PlacementRect {
			get => placementRect;
			set => SetAndRaise(PlacementRectProperty, ref placementRect, value);
		}
		public Control PlacementTarget {
			get => plTarget;
			set => SetAndRaise(PlacementTargetProperty, ref plTarget, value);
		}
		public PopupGravity PlacementGravity {
			get => plGravity;
			set => SetAndRaise(PlacementGravityProperty, ref plGravity, value);
		}
		public string MenuName {
			get { return mMenuName; }
			set { SetAndRaise(MenuNameProperty, ref mMenuName, value); }
		}
		public int ContentRightIndent {
			get => GetValue(ContentRightIndentProperty);
			set => SetValue(ContentRightIndentProperty, value);
		}
		[Content]
		public ToolbarItemCollection Items {
			get => items;
			private set => SetAndRaise(ItemsProperty, ref items, value);
		}
		public bool ShowHeader {
			get => showHeader;
			set => SetAndRaise(ShowHeaderProperty, ref showHeader, value);
		}
		public bool ShowIconStrip {
			get => showIconStrip;
			set => SetAndRaise(ShowIconStripProperty, ref showIconStrip, value);
		}
		public object Header {
			get => header;
			set => SetAndRaise(HeaderProperty, ref header, value);
		}
		public IEnumerable ItemsSource {
			get => itemsSource;
			set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
		}
		/// <summary>
		/// The lambda is handed to the helper; whenever it runs, it flags the new ToolbarManager as
		/// internally owned before returning it.
		/// </summary>
		protected virtual PopupBehaviorHelper CreatePopupHelper() {
			return new PopupBehaviorHelper(this, 
				() => { 
					isInternalToolbarManager = true;
					return new ToolbarManager(); 
				});
		}
		void IPopup.ForceApplyStyling() {
			ApplyStyling();
		}
		[Browsable(false)]
		public Point ShadowOffset {
			get { return GetValue(ShadowOffsetProperty); }
			set { SetValue(ShadowOffsetProperty, value); }
		}
		/// <summary>
		/// Reports the real Popup state, which can differ from the bindable IsOpen property until
		/// OnIsOpenChanged reconciles the two.
		/// </summary>
		bool IPopup.IsPopupOpen {
			get { return PopupCore.IsOpen; }
		}
		Point IPopup.ShadowOffset {
			get { return ShadowOffset; }
		}
		public PopupAnchor PlacementAnchor {
			get => plAnchor;
			set => SetAndRaise(PlacementAnchorProperty, ref plAnchor, value);
		}
		public PlacementMode PlacementMode {
			get => placementMode;
			set => SetAndRaise(PlacementModeProperty, ref placementMode, value);
		}
		/// <summary>
		/// OnManagerChanged runs only when the stored reference actually changed, which the
		/// comparison after SetAndRaise checks.
		/// </summary>
		public ToolbarManager Manager {
			get => manager;
			set {
				var prev = Manager;
				SetAndRaise(ManagerProperty, ref manager, value);
				if(prev != Manager) {
					OnManagerChanged(prev);
				}
			}
		}
		/// <summary>
		/// Unregisters from the old manager's Popups and registers with the new one. Internal menus
		/// and menus already present are skipped, so no duplicates arise. The manager, even when
		/// null, is always passed on to PopupMenuControl.
		/// </summary>
		protected virtual void OnManagerChanged(ToolbarManager? prev) {
			if (prev != null) {
				prev.Popups.Remove(this);
			}
			if (Manager != null && !IsInternal && !Manager.Popups.Contains(this)) {
				Manager.Popups.Add(this);
			}
			PopupMenuControl.SetItemsManager(Manager);
		}
		/// <summary>
		/// Adds the :no-shadow pseudo-class on platforms without transparency, so styles can react
		/// to it.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
		}
		protected internal PopupBehaviorHelper Helper => helper;
		Popup IPopup.Popup => popup;
		/// <summary>
		/// Subclasses can return false to keep the menu open when the pointer leaves it.
		/// </summary>
		protected virtual bool ClosePopupOnPointerLeaveCore => true;
		bool IPopup.ClosePopupOnPointerLeave => ClosePopupOnPointerLeaveCore;
		NavigationBase IPopup.Navigation => Navigation;
		Control INavigatable.Control => this;
		bool INavigatable.IsMainMenu => false;
		RibbonControl IToolbarItemsHolder.Ribbon => Manager?.Ribbon;
		/// <summary>
		/// Falls back to the control's Name when MenuName is null or empty.
		/// </summary>
		string IToolbarItemsHolder.Name => string.IsNullOrEmpty(MenuName) ? Name : MenuName;
		/// <summary>
		/// With ItemsSource set, the holder's containers are the generated ToolbarItem containers;
		/// otherwise they are the Items themselves.
		/// </summary>
		IEnumerable<ToolbarItem> IToolbarItemsHolder.Containers => ItemsSource != null ? PopupMenuControl.ContainerGenerator.Containers.OfType<ToolbarItem>() : Items;
		INavigatable IToolbarItemsHolder.Navigatable => this;
		/// <summary>
		/// These four events are stored on the helper, which is the object that raises them.
		/// Opening and Closing take a CancelEventHandler.
		/// </summary>
		public event EventHandler? Opened { add => Helper.Opened += value; remove => Helper.Opened -= value; }
		public event System.ComponentModel.CancelEventHandler? Opening { add => Helper.Opening += value; remove => Helper.Opening -= value; }
		public event EventHandler? Closed { add => Helper.Closed += value; remove => Helper.Closed -= value; }
		public event System.ComponentModel.CancelEventHandler? Closing { add => Helper.Closing += value; remove => Helper.Closing -= value; }
		/// <summary>
		/// Moves the DetachedFromLogicalTree subscription from the old owner to the new one.
		/// Setting the same value again does nothing.
		/// </summary>
		protected internal Control OwnerControl {
			get => ownerControl;
			set {
				if(ownerControl == value)
					return;
				var oldValue = ownerControl;
				ownerControl = value;
				OnOwnerControlChanged(oldValue, value);
			}
		}
		void OnOwnerControlChanged(Control? oldValue, Control? value) {
			if(oldValue != null) {
				oldValue.DetachedFromLogicalTree -= OnOwnerDetachedFromLogicalTree;
			}
			if(value != null) {
				value.DetachedFromLogicalTree += OnOwnerDetachedFromLogicalTree;
			}
		}
		/// <summary>
		/// Acts only on a manager that this menu created itself. Setting Manager to null also runs
		/// OnManagerChanged, which removes the menu from the old manager's Popups. A manager
		/// supplied from outside is left untouched.
		/// </summary>
		void OnOwnerDetachedFromLogicalTree(object? sender, LogicalTreeAttachmentEventArgs e) {
			if(isInternalToolbarManager) {
				Manager?.DetachFromLogicalTree();
				Manager = null;
				helper.Reset();
				isInternalToolbarManager = false;
			}
		}
		ToolbarManager? IToolbarItemsHolder.Manager => Manager;
		ToolbarItemsHolderType IToolbarItemsHolder.Type => ToolbarItemsHolderType.Menu;
		ToolbarDisplayMode IToolbarItemsHolder.ToolbarDisplayMode => ToolbarDisplayMode.Default;
		/// <summary>
		/// Re-measures the items panel only while the menu is open and a panel is attached;
		/// otherwise nothing happens.
		/// </summary>
		void IToolbarItemsHolder.UpdateItems() {
			if(IsOpen && LayoutPanel != null) {
				MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
			}
		}
		protected virtual PopupBasePopup CreatePopupCore() {
			return new PopupMenuPopup(this);
		}
		void IPopup.HidePopup() {
			Helper.HidePopup();
		}
		public void ClosePopup() {
			Helper.ClosePopup();
		}
		public void OpenPopup() {
			Stopwatch sw = new Stopwatch();
			sw.Start();
			Helper.OpenPopup();
			sw.Stop();
		}
		void IPopup.FocusContent() {
			FocuseContentCore();
		}
		protected virtual void FocuseContentCore() {
			((InputElement?)PopupCore.Child)?.Focus();
		}
		/// <summary>
		/// Passes a fixed TopLeft anchor and BottomRight gravity to the helper instead of the
		/// anchor and gravity arguments.
		/// </summary>
		bool IPopup.OpenPopup(Control control, Control placementTarget, Point pt, PlacementMode mode, PopupAnchor anchor, PopupGravity gravity) {
			return Helper.OpenPopup(control, placementTarget, pt, mode, PopupAnchor.TopLeft, PopupGravity.BottomRight);
		}
		/// <summary>
		/// The public overloads take placement from the menu's own PlacementMode, PlacementAnchor
		/// and PlacementGravity properties.
		/// </summary>
		public bool OpenPopup(Control control, Control placementTarget, Point pt) {
			return Helper.OpenPopup(control, placementTarget, pt, PlacementMode, PlacementAnchor, PlacementGravity);
		}
		public bool OpenPopup(Control control, Control placementTarget, PixelPoint pt) {
			return Helper.OpenPopup(control, placementTarget, pt, PlacementMode, PlacementAnchor, PlacementGravity);
		}
		/// <summary>
		/// The anchor defaults to Bottom when none is given.
		/// </summary>
		public bool OpenPopup(Control placementTarget, PlacementMode mode) {
			return Helper.OpenPopup(placementTarget, mode, PopupAnchor.Bottom);
		}
		public bool OpenPopup(Control placementTarget, PlacementMode mode, PopupAnchor anchor) {
			return Helper.OpenPopup(placementTarget, mode, anchor);
		}
		public bool CanOpenPopup { get { return GetCanOpenPopup(); } }
		protected virtual bool GetCanOpenPopup() {
			return PopupMenuControl.GetCanOpenPopup();
		}
		IPopupOwner? IPopup.PopupOwner { get; set; }
		Control? IPopup.OwnerControl { get => OwnerControl; set => OwnerControl = value; }
		Control IPopup.ClientControl { get => this; }
		protected internal Popup PopupCore => popup;
		protected internal PopupRoot PopupRoot { get => Helper.PopupRoot; }
		protected internal PopupManager PopupManager { get => Helper.PopupManager; }
		protected internal ContentPresenter Presenter { get; protected set; }
		/// <summary>
		/// Unhooks the scroll buttons of the old template and takes PopupMenuControl out of the old
		/// presenter, so that the new presenter can host it; a control can have only one visual
		/// parent.
		/// </summary>
		protected virtual void OnRemoveOldTemplate(TemplateAppliedEventArgs e) {
			UnsubscribeEvents();
			if(Presenter != null)
				Presenter.Content = null;
		}
		/// <summary>
		/// The template must contain a ContentPresenter named PART_ItemsPresenter, since its
		/// Content is assigned without a check. The other parts may be absent.
		/// </summary>
		protected virtual void OnApplyNewTemplate(TemplateAppliedEventArgs e) {
			ScrollUpButton = e.NameScope.Find<ScrollButton>("PART_ScrollUpButton");
			UpdateScrollUpButtonByHeader();
			ScrollDownButton = e.NameScope.Find<ScrollButton>("PART_ScrollDownButton");
			MenuStrip = e.NameScope.Find<TemplatedControl>("PART_MenuStrip");
			MenuHeader = e.NameScope.Find<PopupMenuHeaderControl>("PART_MenuHeader");
			popupInnerBorder = e.NameScope.Find<Panel>("PART_PopupInnerBorder");
			Presenter = e.NameScope.Find<ContentPresenter>("PART_ItemsPresenter");
			Presenter.Content = PopupMenuControl;
			SubscribeEvents();
		}
		/// <summary>
		/// Tears down the old parts before the base applies the template, then wires up the new
		/// ones.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			OnRemoveOldTemplate(e);
			base.OnApplyTemplate(e);
			OnApplyNewTemplate(e);
		}
		/// <summary>
		/// The WithHeader class lets styles move the scroll-up button when a header is shown.
		/// </summary>
		protected void UpdateScrollUpButtonByHeader() {
			if(ScrollUpButton == null)
				return;
			if(ShowHeader)
				ScrollUpButton.Classes.Add("WithHeader");
			else
				ScrollUpButton.Classes.Remove("WithHeader");
		}
		/// <summary>
		/// Each measure pass re-reads the popup's current host. The PopupHost setter reacts only
		/// when the host differs from the stored one.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			PopupHost = PopupCore.GetPopupHost();
			return base.MeasureOverride(availableSize);
		}
		protected object PopupHost {
			get => popupHost;
			set {
				if(popupHost == value)
					return;
				var prev = popupHost;
				popupHost = value;
				OnPopupHostChanged(prev);
			}
		}
		/// <summary>
		/// Two host kinds are handled. A PopupRoot reports moves through PositionChanged, and an
		/// OverlayPopupHost is handled on Loaded. Both end in OnPopupHostPositionChanged.
		/// </summary>
		protected virtual void OnPopupHostChanged(object prev) {
			if(prev is PopupRoot prevPopupRoot)
				prevPopupRoot.PositionChanged -= OnPopupHostPositionChanged;
			else if(prev is OverlayPopupHost prevOverlayPopup)
				prevOverlayPopup.Loaded -= OnOverlayPopupHostLoaded;
			if(PopupHost is PopupRoot popupRoot)
				popupRoot.PositionChanged += OnPopupHostPositionChanged;
			else if(PopupHost is OverlayPopupHost overlayPopup)
				overlayPopup.Loaded += OnOverlayPopupHostLoaded;
		}
		protected internal PopupRoot PopupRootCore { get => PopupHost as PopupRoot; }
		void OnOverlayPopupHostLoaded(object sender, EventArgs e) {
			OnPopupHostPositionChanged();
		}
		protected virtual void OnPopupHostPositionChanged(object sender, PixelPointEventArgs e) {
			OnPopupHostPositionChanged();
		}
		/// <summary>
		/// True when the popup starts left of the target by more than the scaled shadow plus one
		/// pixel. Example: target X 200, popup X 150, shadow X 4 at scale 1.25 gives 200 - 150 - 5
		/// = 45, which is greater than 1, so the result is true.
		/// </summary>
		internal bool CalcInvertHorizontal(Rect targetBounds, Rect popupBounds, double scale) {
			return targetBounds.X - popupBounds.X - Math.Abs(ShadowOffset.X * scale) > 1;
		}
		/// <summary>
		/// Computes the shadow-compensating offsets. A top-level menu with a recorded client
		/// position and no Pointer placement uses that position minus the shadow. Any other menu
		/// compares the screen rectangles of the target and the host, where sizes are scaled to
		/// pixels, to find out which way the popup opened.
		/// </summary>
		void OnPopupHostPositionChanged() {
			Control target = PopupRootCore ?? (Control)(PopupHost as OverlayPopupHost);
			if(target == null || _inSetShadowOffset)
				return;
			Control placementTarget = PopupCore.PlacementTarget;
			if(placementTarget == null)
				return;
			IPopup popup = this;
			if(popup.PopupOwner == null && PopupCore.Placement != PlacementMode.Pointer && popup.PopupClientPosition != PopupBehaviorHelper.InvalidPoint) {
				PopupCore.HorizontalOffset = popup.PopupClientPosition.X - ShadowOffset.X;
				PopupCore.VerticalOffset = popup.PopupClientPosition.Y - ShadowOffset.Y;
				return;
			}
			double scale = target.GetLayoutScale();
			PixelPoint placementTargetScreenLocation = placementTarget.PointToScreen(new Point(0, 0));
			PixelPoint popupScreenLocation = target.PointToScreen(new Point(0, 0));
			Rect placementTargetBounds = new Rect(placementTargetScreenLocation.X, placementTargetScreenLocation.Y, placementTarget.Bounds.Width * scale, placementTarget.Bounds.Height * scale);
			Rect popupBounds = new Rect(popupScreenLocation.X, popupScreenLocation.Y, (target.DesiredSize.Width) * scale, (target.DesiredSize.Height) * scale);
			InvertHorizontal = CalcInvertHorizontal(placementTargetBounds, popupBounds, scale);
			// True when the popup's top and bottom both lie at or above those of the target,
			// meaning it opened upward. Example: target 500 to 530 and popup 300 to 500 gives
			// true.
			InvertVertical = popupBounds.Top <= placementTargetBounds.Top && popupBounds.Bottom <= placementTargetBounds.Bottom;
			try {
				_inSetShadowOffset = true;
				// When not inverted, the offsets pull the popup back by the shadow. Example:
				// shadow (4, 6) with a downward, rightward popup gives vertical -6 and horizontal
				// -4.
				PopupCore.VerticalOffset = InvertVertical ? ShadowOffset.Y : -ShadowOffset.Y;
				PopupCore.HorizontalOffset = InvertHorizontal ? ShadowOffset.X : -ShadowOffset.X;
			}
			finally {
				_inSetShadowOffset = false;
			}
		}
		protected internal bool InvertHorizontal { get; protected set; }
		protected internal bool InvertVertical { get; protected set; }
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(change.Property == ItemsSourceProperty) {
				UpdateItemsSource();
			} else if(change.Property == ShowHeaderProperty) {
				UpdateScrollUpButtonByHeader();
			} else if(change.Property == IsOpenProperty) {
				OnIsOpenChanged();
			}
		}
		/// <summary>
		/// Compares against the actual Popup state so that the write-back from OnPopupOpened or
		/// OnPopupClosed does not open or close the popup a second time.
		/// </summary>
		protected virtual void OnIsOpenChanged() {
			if(IsOpen == PopupCore.IsOpen)
				return;
			if(!IsOpen) ClosePopup();
			else OpenPopup();
		}
		/// <summary>
		/// ItemsSource takes precedence; when it is null, the Items collection is shown.
		/// </summary>
		protected virtual void UpdateItemsSource() {
			PopupMenuControl.ItemsSource = ItemsSource ?? Items;
		}
		protected virtual void UnsubscribeEvents() {
			if(ScrollUpButton != null)
				ScrollUpButton.PointerPressed -= OnScrollUpButtonPressed;
			if(ScrollDownButton != null)
				ScrollDownButton.PointerPressed -= OnScrollDownButtonPressed;
		}
		protected virtual void SubscribeEvents() {
			if(ScrollUpButton != null)
				ScrollUpButton.PointerPressed += OnScrollUpButtonPressed;
			if(ScrollDownButton != null)
				ScrollDownButton.PointerPressed += OnScrollDownButtonPressed;
		}
		protected virtual void OnScrollDownButtonPressed(object sender, PointerPressedEventArgs e) {
		}
		protected virtual void OnScrollUpButtonPressed(object sender, PointerPressedEventArgs e) {
		}
		/// <summary>
		/// The strip spans the client width plus the presenter's left margin. Example: 180 + 24
		/// gives 204.
		/// </summary>
		protected internal virtual void UpdateMenuStripeWidth(double clientWidth) {
			if(MenuStrip != null && Presenter != null) {
				MenuStrip.Width = clientWidth + Presenter.Margin.Left;
			}
		}
		protected internal PopupMenuControl PopupMenuControl { get; protected set; }
		protected internal ScrollButton ScrollUpButton { get; protected set; }
		protected internal ScrollButton ScrollDownButton { get; protected set; }
		protected internal PopupMenuItemsLayoutPanel LayoutPanel { get; set; }
		protected internal TemplatedControl MenuStrip { get; protected set; }
		protected internal PopupMenuHeaderControl MenuHeader { get; protected set; }
		Point IPopup.PopupClientPosition { get; set; }
		/// <summary>
		/// Before opening, any item whose logical parent is this menu is detached from it.
		/// </summary>
		void IPopup.OnOpening() {
			ClearItemsLogicalParentCore();
		}
		void ClearItemsLogicalParentCore() {
			foreach(ToolbarItem item in Items) {
				if(((ILogical)item).LogicalParent == this) {
					((ISetLogicalParent)item).SetParent(null);
				}
			}
		}
		/// <summary>
		/// Clears navigation state and notifies the owning popup before IsOpen is set to false.
		/// </summary>
		protected virtual void OnPopupClosed() {
			Navigation.ClearCore();
			((IPopup)this).PopupOwner?.OnPopupClosed();
			IsOpen = false;
		}
		void IPopup.OnClosed() {
			OnPopupClosed();
		}
		protected virtual void OnPopupOpened() {
			((IPopup)this).PopupOwner?.OnPopupOpened();
			IsOpen = true;
		}
		void IPopup.OnOpened() {
			OnPopupOpened();
		}
		public int ItemCount { get { return PopupMenuControl.ItemCount; } }
		/// <summary>
		/// An item that can process the key gets it first; the handler then returns without
		/// handling, so the key goes on to that item. Navigation keys are handled here only while
		/// this menu is the manager's active navigatable. Without a manager the comparison fails,
		/// so this handler does nothing.
		/// </summary>
		void PreviewKeyDown(object sender, KeyEventArgs e) {
			if(Navigation?.SelectionManager?.SelectedItem?.CanProcessKey(e) == true) {
				return;
			}
			if(Manager?.SelectionManager.ActiveNavigatable != this) {
				return;
			}
			if(Navigation?.IsNavigationKey(e) == true) {
				Navigation.OnKeyDown(e);
			}
		}
		/// <summary>
		/// Bubbling fallback: navigation keys not handled elsewhere reach the navigation, whether
		/// or not the menu is the active navigatable.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if(e.Handled) {
				return;
			}
			if(Navigation?.IsNavigationKey(e) == true) {
				Navigation.OnKeyDown(e);
			}
		}
		protected internal PopupMenuNavigation Navigation { get; }
		int INavigatable.ItemCount => NavigatableList.Count;
		SelectionManager INavigatable.SelectionManager => Manager?.SelectionManager;
		KeyTipManager INavigatable.KeyTipManager => Manager?.KeyTipManager;
		NavigationBase INavigatable.Navigation => Navigation;
		protected virtual PopupMenuNavigation CreateNavigation() {
			return new PopupMenuNavigation(this);
		}
		/// <summary>
		/// Returns -1 for any item that is not a ToolbarItem.
		/// </summary>
		int INavigatable.IndexOf(INavigationItem item) {
			if (item is ToolbarItem toolbarItem) {
				return NavigatableList.IndexOf(toolbarItem);
			}
			return -1;
		}
		/// <summary>
		/// Indexes the list directly, so an index out of range throws ArgumentOutOfRangeException.
		/// </summary>
		INavigationItem INavigatable.GetItem(int index) {
			return NavigatableList[index];
		}
		KeyboardNavigationMode INavigatable.ContainerKeyboardNavigationMode => KeyboardNavigationMode.Once;
		/// <summary>
		/// Uses the inner border's bounds when the template supplies PART_PopupInnerBorder, and the
		/// menu's own bounds otherwise. Returns false when no transformed bounds are available.
		/// </summary>
		public bool HitTest(Point point) {
			if (popupInnerBorder == null) {
				var bounds = this.GetTransformedBounds();
				if (bounds == null)
					return false;
				return bounds.Value.Contains(point);
			} else {
				var bounds = popupInnerBorder.GetTransformedBounds();
				if (bounds == null)
					return false;
				return bounds.Value.Contains(point);
			}
		}
		void IToolbarItemsHolder.ShowDropTarget(ToolbarItem item, bool show) {
			PopupMenuControl.DropTargetIndicator?.Show(item, show);
		}
		/// <summary>
		/// Shows the indicator over its visual parent. It points Right when PopupMenuControl has no
		/// items and Bottom otherwise.
		/// </summary>
		void IToolbarItemsHolder.ShowDropTarget(bool show) {
			if(PopupMenuControl.DropTargetIndicator != null) {
				Control visualParent = (Control)PopupMenuControl.DropTargetIndicator.GetVisualParent();
				if(visualParent == null)
					return;
				PopupMenuControl.DropTargetIndicator.Show(visualParent, show);
				PopupMenuControl.DropTargetIndicator.TargetPosition = PopupMenuControl.Items.Count == 0 ? DropTargetPosition.Right : DropTargetPosition.Bottom;
			}
		}
		/// <summary>
		/// Only items parented to this menu lose their parent. Containers generated from
		/// ItemsSource are left alone.
		/// </summary>
		void IToolbarItemsHolder.OnItemRemoved(ToolbarItem item) {
			if(!item.IsGeneratedContainer && Equals(((ILogical)item).LogicalParent, this)) {
				((ISetLogicalParent)item).SetParent(null);
			}
		}
		/// <summary>
		/// Adopts an item only if it has no logical parent yet, so an item parented elsewhere keeps
		/// its parent.
		/// </summary>
		void IToolbarItemsHolder.OnItemAdded(ToolbarItem item) {
			if(!item.IsGeneratedContainer && ((ILogical)item).LogicalParent == null) {
				((ISetLogicalParent)item).SetParent(this);
			}
		}
		DropTargetIndicatorControl IToolbarItemsHolder.DropIndicator => PopupMenuControl.DropTargetIndicator;
		/// <summary>
		/// Internal menus are never added to the manager's Popups list by OnManagerChanged.
		/// </summary>
		internal bool IsInternal {
			get;
			set;
		}
		/// <summary>
		/// Built on first read from the generator's current containers. It stays unchanged until
		/// ResetNavigatableList clears it.
		/// </summary>
		public List<INavigationItem> NavigatableList {
			get {
				if (navigatableList == null) {
					navigatableList = new NavigatableHelper().GetNavigatableList(PopupMenuControl.ContainerGenerator);
				}
				return navigatableList;
			}
		}
		internal void ResetNavigatableList() {
			navigatableList = null;
		}
		/// <summary>
		/// Screen top-left plus the shadow offset converted to pixels and truncated by the int
		/// cast. Example: offset (4, 6) at scale 1.5 gives (6, 9).
		/// </summary>
		internal PixelPoint GetTopLeftPosition() {
			double scale = this.GetLayoutScale();
			PixelPoint shadowOffsetDiff = new PixelPoint((int)(ShadowOffset.X * scale), (int)(ShadowOffset.Y * scale));
			return this.PointToScreen(new Point(0, 0)) + shadowOffsetDiff;
		}
		/// <summary>
		/// Moves the CollectionChanged subscription from the previous panel's children to the new
		/// panel's.
		/// </summary>
		protected internal void OnPanelChanged(PopupMenuItemsLayoutPanel prev, PopupMenuItemsLayoutPanel curr) {
			if (prev != null) prev.Children.CollectionChanged -= OnPopupMenuPanelChildrenCollectionChanged;
			if (curr != null) curr.Children.CollectionChanged += OnPopupMenuPanelChildrenCollectionChanged;
		}
		protected virtual void OnPopupMenuPanelChildrenCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
		}
		bool IToolbarItemsHolder.IsVisible => base.IsVisible;
		#endregion
	}
}
