/*
 * Hosts a row or column of ToolbarItem children that either docks into a ToolbarContainerControl
 * picked from its ToolbarManager by DockType, or floats in a reusable ToolbarFloatingWindow.
 * OnPropertyChanged sends each property change to one handler. A new Manager registers the toolbar
 * and picks a container. A new Container moves the toolbar and copies its orientation and dock
 * type. A new DockType docks or floats it. Serialization routed events save and restore placement
 * through a ToolbarSerializationInfo, and deserialization is wrapped in BeginUpdate/EndUpdate so
 * container layout runs once at the end. Keyboard navigation uses a lazily built list of the
 * generated items plus the customization button; it is cleared whenever that set may change.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Collections;
using Avalonia.Layout;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Metadata;
using Avalonia.PropertyStore;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
namespace Zenlavo.AvaloniaUI.Controls.Bars {
	/// <summary>
	/// Implements IToolbarItemsHolder so its items can reach the manager, drop indicator and
	/// navigation, and INavigatable so the manager's SelectionManager can move keyboard selection
	/// across the toolbar's items.
	/// </summary>
	public class Toolbar : TemplatedControl, IToolbarItemsHolder, INavigatable, Zenlavo.AvaloniaUI.Controls.Bars.Base.IMxMainMenu {
		public static readonly DirectProperty<Toolbar, int> RowProperty = AvaloniaProperty.RegisterDirect<Toolbar, int>("Row", o => o.Row, (o, v) => o.Row = v);
		public static readonly DirectProperty<Toolbar, int> ColumnProperty = AvaloniaProperty.RegisterDirect<Toolbar, int>("Column", o => o.Column, (o, value) => o.Column = value);
		/// <summary>
		/// Bindings to Position are two-way unless they say otherwise, so layout code that writes
		/// Position pushes the value back to a bound source.
		/// </summary>
		public static readonly DirectProperty<Toolbar, int> PositionProperty = AvaloniaProperty.RegisterDirect<Toolbar, int>("Position", o => o.Position, (o, value) => o.Position = value, defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);
		public static readonly DirectProperty<Toolbar, bool> StretchToolbarProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("StretchToolbar", o => o.StretchToolbar, (o, value) => o.StretchToolbar = value);
		public static readonly DirectProperty<Toolbar, bool> WrapItemsProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("WrapItems", o => o.WrapItems, (o, value) => o.WrapItems = value);
		public static readonly DirectProperty<Toolbar, PixelPoint> FloatingPositionProperty = AvaloniaProperty.RegisterDirect<Toolbar, PixelPoint>("FloatingPosition", o => o.FloatingPosition, (o, value) => o.FloatingPosition = value);
		public static readonly DirectProperty<Toolbar, string> TitleProperty = AvaloniaProperty.RegisterDirect<Toolbar, string>("Title", o => o.Title, (o, value) => o.Title = value);
		public static readonly DirectProperty<Toolbar, ToolbarManager> ManagerProperty = AvaloniaProperty.RegisterDirect<Toolbar, ToolbarManager>("Manager", o => o.Manager, (o, value) => o.Manager = value);
		public static readonly DirectProperty<Toolbar, ToolbarContainerControl> ContainerProperty = AvaloniaProperty.RegisterDirect<Toolbar, ToolbarContainerControl>("Container", o => o.Container, (o, value) => o.Container = value);
		/// <summary>
		/// Top here is the property's unset value; the dockType field itself starts at the enum's
		/// default until something assigns it.
		/// </summary>
		public static readonly DirectProperty<Toolbar, MxToolbarDockType> DockTypeProperty = AvaloniaProperty.RegisterDirect<Toolbar, MxToolbarDockType>("DockType", o => o.DockType, (o, value) => o.DockType = value, MxToolbarDockType.Top);
		public static readonly DirectProperty<Toolbar, bool?> AllowDragToolbarProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool?>("AllowDragToolbar", o => o.AllowDragToolbar, (o, value) => o.AllowDragToolbar = value);
		public static readonly DirectProperty<Toolbar, bool?> ShowCustomizationButtonProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool?>("ShowCustomizationButton", o => o.ShowCustomizationButton, (o, value) => o.ShowCustomizationButton = value);
		/// <summary>
		/// The unset value true matches the constructor, which also starts drawThemeBorder at true.
		/// </summary>
		public static readonly DirectProperty<Toolbar, bool> DrawThemeBorderProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("DrawThemeBorder", o => o.DrawThemeBorder, (o, value) => o.DrawThemeBorder = value, unsetValue: true);
		public static readonly DirectProperty<Toolbar, ToolbarDisplayMode> DisplayModeProperty = AvaloniaProperty.RegisterDirect<Toolbar, ToolbarDisplayMode>("DisplayMode", o => o.DisplayMode, (o, value) => o.DisplayMode = value);
		public static readonly DirectProperty<Toolbar, string> ToolbarNameProperty = AvaloniaProperty.RegisterDirect<Toolbar, string>("ToolbarName", o => o.ToolbarName, (o, value) => o.ToolbarName = value);
		/// <summary>
		/// Registered without a setter: the collection is created once in the constructor and
		/// callers change its contents, not the reference.
		/// </summary>
		public static readonly DirectProperty<Toolbar, ToolbarItemCollection> ItemsProperty = AvaloniaProperty.RegisterDirect<Toolbar, ToolbarItemCollection>("Items", o => o.Items);
		public static readonly DirectProperty<Toolbar, IEnumerable?> ItemsSourceProperty = AvaloniaProperty.RegisterDirect<Toolbar, IEnumerable?>("ItemsSource", o => o.ItemsSource, (o, value) => o.ItemsSource = value);
		/// <summary>
		/// Shares ItemsControl's ItemCount property; the getter reads ToolbarControl.ItemCount
		/// rather than a field of its own.
		/// </summary>
		public static readonly DirectProperty<Toolbar, int> ItemCountProperty = ItemsControl.ItemCountProperty.AddOwner<Toolbar>(x => x.ItemCount);
		public static readonly RoutedEvent<RoutedEventArgs> MainMenuClosedEvent = RoutedEvent.Register<MenuBase, RoutedEventArgs>("MainMenuClosed", RoutingStrategies.Bubble);
		public static readonly DirectProperty<Toolbar, bool> AllowShrinkToolbarProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("AllowShrinkToolbar", o => o.AllowShrinkToolbar, (o, value) => o.AllowShrinkToolbar = value, unsetValue: true);
		/// <summary>
		/// Read-only from outside: it is written only through the internal setter by
		/// UpdateCustomizationButtonVisibility, and a change resets the navigation list in
		/// OnPropertyChanged.
		/// </summary>
		public static readonly DirectProperty<Toolbar, bool> CustomizationButtonVisibleProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("CustomizationButtonVisible", o => o.CustomizationButtonVisible, unsetValue: true);
		public static readonly DirectProperty<Toolbar, bool> UserToolbarProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool>("UserToolbar", o => o.UserToolbar, (o, v) => o.UserToolbar = v);
		/// <summary>
		/// Null means no explicit choice; GetAllowVisibilityCustomization then allows it in every
		/// display mode except MainMenu.
		/// </summary>
		public static readonly DirectProperty<Toolbar, bool?> AllowVisibilityCustomizationProperty = AvaloniaProperty.RegisterDirect<Toolbar, bool?>("AllowVisibilityCustomization", o => o.AllowVisibilityCustomization, (o, v) => o.AllowVisibilityCustomization= v);
		bool? allowVisibilityCustomization;
		public bool? AllowVisibilityCustomization {
			get { return allowVisibilityCustomization; }
			set { SetAndRaise(AllowVisibilityCustomizationProperty, ref allowVisibilityCustomization, value); } 
		}
		bool mUserToolbar;
		public bool UserToolbar {
			get { return mUserToolbar; }
			set { SetAndRaise(UserToolbarProperty, ref mUserToolbar, value); } 
		}
		/// <summary>
		/// Owned by this toolbar (created with it as owner) and also fed to ToolbarControl as its
		/// default ItemsSource.
		/// </summary>
		ToolbarItemCollection items;
		[Avalonia.Metadata.Content]
		public ToolbarItemCollection Items {
			get { return items; }
			private set {
				SetAndRaise(ItemsProperty, ref items, value); 
			}
		}
		/// <summary>
		/// When non-null, ToolbarControl generates items from this instead of Items, and GetItems
		/// and IToolbarItemsHolder.Containers switch to the generated containers.
		/// </summary>
		IEnumerable? itemsSource;
		public IEnumerable? ItemsSource {
			get { return itemsSource; }
			set {
				SetAndRaise(ItemsSourceProperty, ref itemsSource, value); 
			}
		}
		string toolbarName;
		public string ToolbarName {
			get { return toolbarName; }
			set { SetAndRaise(ToolbarNameProperty, ref toolbarName, value); }
		}
		ToolbarDisplayMode displayMode;
		public ToolbarDisplayMode DisplayMode {
			get { return displayMode; }
			set { SetAndRaise(DisplayModeProperty, ref displayMode, value); } 
		}
		/// <summary>
		/// Keeps Manager.MainMenu pointing at this toolbar only while it is in MainMenu mode. It
		/// clears the slot only when this toolbar holds it, so leaving the mode doesn't remove
		/// another toolbar's registration. Then it relayouts the panel and asks each ToolbarItem to
		/// invalidate its own layout panel.
		/// </summary>
		protected virtual void OnDisplayModeChanged() {
			if(Manager != null) {
				if(DisplayMode == ToolbarDisplayMode.MainMenu)
					Manager.MainMenu = this;
				else if(object.Equals(Manager.MainMenu, this))
					Manager.MainMenu = null;
			}
			UpdateLayoutPanel();
			if(LayoutPanel != null)
				foreach(Control c in LayoutPanel.Children)
					if(c is ToolbarItem)
						((ToolbarItem)c).InvalidateLayoutPanel();
			UpdateAccessKeyHandlerMainMenu();
			UpdateDragThumbVisibility();
		}
		protected void UpdateAccessKeyHandlerMainMenu() {
		}
		/// <summary>
		/// Checked by ClearGeneratedToolbar; only toolbars flagged this way are detached by it.
		/// </summary>
		protected internal bool IsGeneratedContainer { get; set; }
		bool drawThemeBorder;
		public bool DrawThemeBorder {
			get { return drawThemeBorder; }
			set { SetAndRaise(DrawThemeBorderProperty, ref drawThemeBorder, value); }
		}
		bool allowShrinkToolbar;
		public bool AllowShrinkToolbar {
			get { return allowShrinkToolbar; }
			set { SetAndRaise(AllowShrinkToolbarProperty, ref allowShrinkToolbar, value); }
		}
		bool customizationButtonVisible;
		public bool CustomizationButtonVisible {
			get { return customizationButtonVisible; }
			internal set { SetAndRaise(CustomizationButtonVisibleProperty, ref customizationButtonVisible, value); }
		}
		/// <summary>
		/// Also runs when AllowDragToolbar changes. The navigation list is reset because
		/// GetShowCustomizationButton depends on DrawThemeBorder, so the customization button may
		/// enter or leave that list.
		/// </summary>
		protected virtual void OnDrawBorderChanged() {
			PseudoClasses.Set(":noborder", !DrawThemeBorder);
			ResetNavigatableList();
			UpdateDragThumbVisibility();
		}
		/// <summary>
		/// Marking these three properties as affecting measure makes a change re-run
		/// MeasureOverride, which recomputes the customization button's visibility.
		/// </summary>
		static Toolbar() {
			AffectsMeasure<Toolbar>(AllowDragToolbarProperty, ShowCustomizationButtonProperty, DrawThemeBorderProperty);
			DefaultFloatingDragOffset = new Point(10.0, 10.0);
		}
		/// <summary>
		/// Items must exist before ToolbarControl gets it as ItemsSource. Navigation is created
		/// while IsVertical is still false, so it starts horizontal; the IsVertical setter replaces
		/// it later. The serialization handlers listen on Direct and Bubble, so they also fire for
		/// events raised inside descendants. The key handler uses Tunnel, so the toolbar sees keys
		/// before the focused item does.
		/// </summary>
		public Toolbar() {
			this.drawThemeBorder = true;
			this.allowShrinkToolbar = true;
			this.customizationButtonVisible = true;
			this.items = new ToolbarItemCollection(this);
			this.ToolbarControl = new ToolbarControl(this);
			this.ToolbarControl.ItemsSource = this.Items;
			this.Navigation = this.CreateNavigation();
			this.toolbarName = string.Empty;
			AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
			AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
			AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
			AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
			AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties, RoutingStrategies.Direct | RoutingStrategies.Bubble);
			AddHandler(KeyDownEvent, PreviewKeyDown, RoutingStrategies.Tunnel);
		}
		/// <summary>
		/// Filled from Name at the start of serializing or deserializing when it is null or empty.
		/// </summary>
		public string SerializationName { get; set; }
		/// <summary>
		/// Non-null only between the start and end events of a serialize or deserialize pass;
		/// OnStartDeserializing also uses it as a guard against starting twice.
		/// </summary>
		ToolbarSerializationInfo serializationInfo;
		/// <summary>
		/// Bubbled requests from child elements also arrive here, so the OriginalSource check adds
		/// the SerializationInfo property only for this toolbar's own request.
		/// </summary>
		void OnSerializeProperties(object sender, SerializePropertiesEventArgs e) {
			if(e.OriginalSource == this) {
				e.AddSerializableProperty("SerializationInfo", SerializationVisibility.Content);
			}
		}
		void OnEndSerializing(object sender, RoutedEventArgs e) {
			this.serializationInfo = null;
		}
		public object SerializationInfo {
			get { return serializationInfo; }
		}
		/// <summary>
		/// Takes a snapshot of placement and the current Items into a fresh info object, which the
		/// serializer reads through SerializationInfo until OnEndSerializing drops it.
		/// </summary>
		void OnStartSerializing(object sender, RoutedEventArgs e) {
			if(string.IsNullOrEmpty(SerializationName))
				SerializationName = Name;
			this.serializationInfo = new ToolbarSerializationInfo(this);
			this.serializationInfo.DockType = DockType;
			this.serializationInfo.FloatingPosition = FloatingPosition;
			this.serializationInfo.Row = Row;
			this.serializationInfo.Column = Column;
			this.serializationInfo.Position = Position;
			this.serializationInfo.SerializationName = SerializationName;
			// Copies the declared Items collection, not containers generated from ItemsSource.
			this.serializationInfo.Items.AddRange( Items);
		}
		/// <summary>
		/// FloatingPosition is restored before DockType. If DockType turns Floating, MakeFloating
		/// then sees the saved position instead of (0,0) and keeps it rather than computing a
		/// default. Row, Column and Position are set while the BeginUpdate lock from
		/// OnStartDeserializing is still held, so UpdateContainerLayout skips them. EndUpdate then
		/// releases the lock and relayouts once. If no start event ran, CancelUpdate keeps the
		/// counter from going below zero.
		/// </summary>
		void OnEndDeserializing(object sender, RoutedEventArgs e) {
			if(serializationInfo != null) {
				FloatingPosition = serializationInfo.FloatingPosition;
				DockType = serializationInfo.DockType;
				Row = serializationInfo.Row;
				Column = serializationInfo.Column;
				Position = serializationInfo.Position;
				SerializationName = serializationInfo.SerializationName;
			}
			this.serializationInfo = null;
			EndUpdate();
		}
		void OnStartDeserializing(object sender, RoutedEventArgs e) {
			OnStartDeserializing();
		}
		/// <summary>
		/// The early return keeps a second start from calling BeginUpdate again, which would leave
		/// the lock count one too high after a single EndUpdate.
		/// </summary>
		internal void OnStartDeserializing() {
			if(serializationInfo != null)
				return;
			if(string.IsNullOrEmpty(SerializationName))
				SerializationName = this.Name;
			BeginUpdate();
			// Each item records its serialization name before Items is emptied; the serializer
			// then refills Items into the fresh info object.
			this.Items.ForEach(x => x.UpdateSerializationName());
			Items.Clear();
			this.serializationInfo = new ToolbarSerializationInfo(this);
		}
		bool? showCustomizationButton;
		public bool? ShowCustomizationButton {
			get { return showCustomizationButton; }
			set { SetAndRaise(ShowCustomizationButtonProperty, ref showCustomizationButton, value); }
		}
		bool? allowDragToolbar;
		public bool? AllowDragToolbar {
			get { return allowDragToolbar; }
			set { SetAndRaise(AllowDragToolbarProperty, ref allowDragToolbar, value); }
		}
		ToolbarContainerControl? container;
		public ToolbarContainerControl? Container {
			get { return container; } 
			set { SetAndRaise(ContainerProperty, ref container, value); } 
		}
		/// <summary>
		/// Leaves the previous container, joins the new one, and copies its orientation and dock
		/// type. SetAndRaise raises DockType only when the value differs, so joining a container of
		/// the current type does not re-run OnDockTypeChanged.
		/// </summary>
		protected virtual void OnContainerChanged(ToolbarContainerControl? prev) {
			if(prev != null)
				prev.RemoveToolbar(this);
			if(Container != null) {
				Container.AddToolbar(this);
				IsVertical = Container.IsVertical;
				this.DockType = ToToolbarDockType(Container);
			}
		}
		/// <summary>
		/// The floating check comes first, so a floating container's own DockType is ignored.
		/// Values not listed fall back to Top.
		/// </summary>
		internal static MxToolbarDockType ToToolbarDockType(ToolbarContainerControl containerControl) {
			MxToolbarContainerDockType dockType = containerControl.DockType;
			if(containerControl.IsFloatingContainer)
				return MxToolbarDockType.Floating;
			switch(dockType) {
				case MxToolbarContainerDockType.Top:
					return MxToolbarDockType.Top;
				case MxToolbarContainerDockType.Bottom:
					return MxToolbarDockType.Bottom;
				case MxToolbarContainerDockType.Left:
					return MxToolbarDockType.Left;
				case MxToolbarContainerDockType.Right:
					return MxToolbarDockType.Right;
				case MxToolbarContainerDockType.Standalone:
					return MxToolbarDockType.Standalone;
				default:
					return MxToolbarDockType.Top;
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<ToolbarItem> GetItems() {
			if(ItemsSource == null)
				return Items;
			if(LayoutPanel != null)
				return LayoutPanel.Children.OfType<ToolbarItem>();
			return [];
		}
		ToolbarManager manager;
		public ToolbarManager Manager {
			get { return manager; }
			set { SetAndRaise(ManagerProperty, ref manager, value); } 
		}
		/// <summary>
		/// Detaching from the old manager clears Container, which through OnContainerChanged
		/// removes the toolbar from that container, and releases MainMenu only if it pointed here.
		/// Attaching skips registration when the toolbar is already listed or is IsPrivate.
		/// </summary>
		protected virtual void OnManagerChanged(ToolbarManager? prev) {
			if(prev != null) {
				prev.Toolbars.Remove(this);
				this.Container = null;
				SetItemsManager(null);
				if(prev.MainMenu == this)
					prev.MainMenu = null;
			}
			if(Manager != null) {
				if(!Manager.Toolbars.Contains(this) && !IsPrivate) {
					Manager.Toolbars.Add(this);					
				}
				// For example, Container is a Top container and DockType is Left: the types
				// differ, so the toolbar moves to the manager's first Left container.
				if(Container == null || ToToolbarDockType(Container) != DockType)
					SetContainerByDockType();
				SetItemsManager(Manager);
				if(DisplayMode == ToolbarDisplayMode.MainMenu)
					Manager.MainMenu = this;
			}
		}
		protected virtual void SetItemsManager(ToolbarManager? manager) {
			ToolbarControl.SetItemsManager(manager);
		}
		string title;
		public string Title {
			get { return title; }
			set { SetAndRaise(TitleProperty, ref title, value); }
		}
		MxToolbarDockType dockType;
		public MxToolbarDockType DockType {
			get { return dockType; }
			set { SetAndRaise(DockTypeProperty, ref dockType, value); }
		}
		/// <summary>
		/// The base call runs first; after that at most one branch handles each change.
		/// </summary>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(change.Property == DockTypeProperty)
				OnDockTypeChanged();
			else if(change.Property == DisplayModeProperty)
				OnDisplayModeChanged();
			else if(change.Property == DrawThemeBorderProperty || change.Property == AllowDragToolbarProperty)
				OnDrawBorderChanged();
			else if(change.Property == ContainerProperty)
				OnContainerChanged(change.OldValue as ToolbarContainerControl);
			else if(change.Property == ManagerProperty)
				OnManagerChanged(change.OldValue as ToolbarManager);
			else if(change.Property == FloatingPositionProperty)
				OnFloatingPositionChanged();
			else if(change.Property == RowProperty || change.Property == ColumnProperty || change.Property == WrapItemsProperty ||
				change.Property == PositionProperty || change.Property == StretchToolbarProperty) {
				UpdateContainerLayout();
			}
			else if(change.Property == ItemsSourceProperty)
				UpdateItemsSource();
			else if(change.Property == IsVisibleProperty)
				OnIsVisibleChanged(change);
			else if(change.Property == CustomizationButtonVisibleProperty)
				ResetNavigatableList();
		}
		/// <summary>
		/// Only floating toolbars react. Becoming visible opens the window, because MakeFloating
		/// returns early while hidden. Hiding closes the window if it is showing.
		/// </summary>
		void OnIsVisibleChanged(AvaloniaPropertyChangedEventArgs change) {
			if(DockType == MxToolbarDockType.Floating) {
				if(change.GetNewValue<bool>())
					this.MakeFloating();
				else
					if(FloatingWindow != null && FloatingWindow.IsVisible)
					FloatingWindow.Close();
			}
		}
		/// <summary>
		/// Clearing ItemsSource gives ToolbarControl the declared Items again.
		/// </summary>
		void UpdateItemsSource() {
			ToolbarControl.ItemsSource = ItemsSource != null ? ItemsSource : Items;
		}
		/// <summary>
		/// Floating while hidden does nothing here; OnIsVisibleChanged floats the toolbar once it
		/// is shown. Floating before any visible window exists only sets
		/// RestoreFloatingWhenAttached. Any other dock type docks at once.
		/// </summary>
		protected virtual void OnDockTypeChanged() {
			this.UpdateDockTypeClass();
			if(DockType == MxToolbarDockType.Floating) {
				if(!IsVisible)
					return;
				if(!ContainedInVisibleWindow()) {
					this.RestoreFloatingWhenAttached = true;
					return;
				}
				MakeFloating();
			}
			else
				MakeDocked();
		}
		/// <summary>
		/// Uses the toolbar's own top-level Window when it has one; otherwise asks whether the
		/// manager's Window is visible.
		/// </summary>
		bool ContainedInVisibleWindow() {
			Window? topLevel = TopLevel.GetTopLevel(this) as Window;
			if(topLevel != null)
				return topLevel.IsVisible;
			else {
				Window? manager = TopLevel.GetTopLevel(Manager) as Window;
				return manager != null && manager.IsVisible;
			}
		}
		/// <summary>
		/// Returns to the container saved by MakeFloating. While the floating window shows,
		/// Container is cleared first, which takes the toolbar out of its current container, and
		/// the window relayouts. Setting the saved container then updates DockType through
		/// OnContainerChanged. If that changes it from Floating, OnDockTypeChanged runs MakeDocked,
		/// which hides the window. The saved Row, Column and Position are applied last.
		/// </summary>
		protected internal virtual void RestoreDockState() {
			if(LastDockedContainer == null)
				return;
			if(FloatingWindow != null && FloatingWindow.IsVisible) {
				Container = null;
				FloatingWindow.UpdateLayout();
			}
			Container = LastDockedContainer;
			Row = LastDockRow;
			Column = LastDockColumn;
			Position = LastDockPosition;
		}
		/// <summary>
		/// Stores the window's position so the next MakeFloating reopens it there. The window is
		/// hidden, not closed, so MakeFloating can reuse it through AddToolbar.
		/// </summary>
		protected virtual void MakeDocked() {
			if(FloatingWindow != null && FloatingWindow.IsVisible) {
				FloatingPosition = FloatingWindow.GetPosition();
				FloatingWindow.floatingToolbarContainer.RemoveToolbar(this);
				FloatingWindow.Hide();
				FloatingWindow.UpdateLayout();
			}
			if(this.Manager != null)
				SetContainerByDockType();
		}
		void SetContainerByDockType() {
			if(ShouldSetContainerByDockType)
				this.Container = GetContainerByDockType();
		}
		/// <summary>
		/// Subclasses return false to keep SetContainerByDockType from choosing a container.
		/// </summary>
		protected virtual bool ShouldSetContainerByDockType {
			get { return true; }
		}
		/// <summary>
		/// Keeps the current container when there is no manager or its type already matches.
		/// Standalone prefers the current standalone container, then the last docked one, then asks
		/// Manager.GetContainer. Other types take the manager's first matching container, or null
		/// if none matches.
		/// </summary>
		protected ToolbarContainerControl GetContainerByDockType() {
			if(this.Manager == null || (this.Container != null && ToToolbarDockType(this.Container) == DockType))
				return this.Container;
			if(DockType == MxToolbarDockType.Standalone) {
				if(this.Container != null && ToToolbarDockType(this.Container) == MxToolbarDockType.Standalone)
					return this.Container;
				if(LastDockedContainer != null && ToToolbarDockType(LastDockedContainer) == MxToolbarDockType.Standalone)
					return LastDockedContainer;					
				return this.Manager.GetContainer(MxToolbarDockType.Standalone);
			}
			return this.Manager.Containers.FirstOrDefault(c => ToToolbarDockType(c) == DockType);
		}
		/// <summary>
		/// The last docked container is remembered only when it isn't a floating container, so
		/// RestoreDockState never targets one. Row, Column and Position are saved every time.
		/// </summary>
		protected internal virtual void MakeFloating() {
			if(!IsVisible)
				return;
			if(Container != null && !Container.IsFloatingContainer)
				LastDockedContainer = Container;
			LastDockRow = this.Row;
			LastDockColumn = this.Column;
			LastDockPosition = this.Position;
			if(Container != null)
				Container.RemoveToolbar(this);
			if(this.FloatingWindow == null)
				this.FloatingWindow = new ToolbarFloatingWindow(this);
			else
				this.FloatingWindow.AddToolbar(this);
			// (0,0) counts as unset, so a toolbar floated at exactly that point is moved to the
			// default position next time.
			if(FloatingPosition == new PixelPoint(0, 0))
				FloatingPosition = GetDefaultFloatingPosition();
			// Styles for the floating window resolve from the last docked container, or from the
			// manager when there is none.
			FloatingWindow.StylingParentCore = LastDockedContainer ?? (Avalonia.LogicalTree.ILogical?)Manager;
			// The window is shown fully transparent and made opaque only after SetPosition, so it
			// isn't seen at its first location.
			FloatingWindow.Opacity = 0;
			FloatingWindow.floatingToolbarContainer.Manager = Manager;
			// The window is owned by the manager's Window when one is found; otherwise it is shown
			// without an owner.
			Window mainWindow = Manager == null ? null : MxLayoutHelper.FindParent<Window>(Manager);
			if(mainWindow == null)
				FloatingWindow.Show();
			else
				FloatingWindow.Show(mainWindow);
			FloatingWindow.SetPosition(FloatingPosition);
			FloatingWindow.Opacity = 1;
		}
		/// <summary>
		/// Returns the centre of the working area of the screen showing the toolbar. For example, a
		/// working area at X=0, Y=0 of 1920×1040 gives (960, 520). Without a Window or screen it
		/// returns (0,0).
		/// </summary>
		PixelPoint GetDefaultFloatingPosition() {
			Window? topLevel = TopLevel.GetTopLevel(this) as Window;
			if(topLevel != null) {
				global::Avalonia.Platform.Screen screen = topLevel.Screens.ScreenFromVisual(this);
				if(screen != null)
					return new global::Avalonia.PixelPoint((screen.WorkingArea.X + (screen.WorkingArea.Width / 2)), (screen.WorkingArea.Y+ (screen.WorkingArea.Height /2) ));
			}
			return new PixelPoint();
		}
		PixelPoint floatingPosition;
		public PixelPoint FloatingPosition {
			get { return floatingPosition; }
			set { SetAndRaise(FloatingPositionProperty, ref floatingPosition, value); }
		}
		/// <summary>
		/// While set, OnFloatingPositionChanged does not move the window, so a position reported by
		/// the window itself isn't written straight back to it; finally clears the flag even if a
		/// handler throws.
		/// </summary>
		bool suppressUpdateWindowPosition;
		internal void SetFloatingPositionCore(PixelPoint pos) {
			this.suppressUpdateWindowPosition = true;
			try {
				FloatingPosition = pos; 
			}
			finally {
				this.suppressUpdateWindowPosition = false;
			}
		}
		/// <summary>
		/// Moves the window only when floating and a window exists; docked toolbars just keep the
		/// value for later.
		/// </summary>
		protected virtual void OnFloatingPositionChanged() {
			if(!this.suppressUpdateWindowPosition && DockType == MxToolbarDockType.Floating && this.FloatingWindow != null)
				FloatingWindow.SetPosition(FloatingPosition);
		}
		int row;
		public int Row {
			get { return row; }
			set { SetAndRaise(RowProperty, ref row, value); }
		}
		int column;
		public int Column {
			get { return column; }
			set { SetAndRaise(ColumnProperty, ref column, value); }
		}
		int position;
		public int Position {
			get { return position; }
			set { SetAndRaise(PositionProperty, ref position, value); }
		}
		/// <summary>
		/// Nested lock count from BeginUpdate; UpdateContainerLayout is skipped while it is above
		/// zero.
		/// </summary>
		int lockUpdate = 0;
		internal bool IsLockUpdate {
			get { return lockUpdate > 0; }
		}
		/// <summary>
		/// Signals the container's panel by incrementing its LayoutChangedIndex. Nothing happens
		/// without a container or while locked; EndUpdate makes the deferred call once the count
		/// reaches zero.
		/// </summary>
		protected internal virtual void UpdateContainerLayout() {
			if(this.ContainerPanel != null && !IsLockUpdate)
				this.ContainerPanel.LayoutChangedIndex++;
		}
		bool stretchToolbar;
		public bool StretchToolbar {
			get { return stretchToolbar; }
			set { SetAndRaise(StretchToolbarProperty, ref stretchToolbar, value); }
		}
		bool wrapItems;
		public bool WrapItems {
			get { return wrapItems; }
			set { SetAndRaise(WrapItemsProperty, ref wrapItems, value); }
		}
		protected internal ToolbarLayoutInfo LayoutInfo { get; set; }
		protected internal bool IsCropped { get; set; }
		internal ToolbarMeasureMode MeasureMode { get; set; }
		protected internal ToolbarLayoutPanel LayoutPanel { get; set; }
		protected internal ToolbarControlDragThumb DragThumb { get; protected set; }
		protected internal ToolbarCustomizationButton CustomizationButton { get; protected set; }
		/// <summary>
		/// Null whenever the toolbar has no container.
		/// </summary>
		protected internal ToolbarContainerLayoutPanel? ContainerPanel { get { return this.Container?.PanelCore; } }
		protected internal ToolbarControl ToolbarControl { get; protected set; }
		protected internal ContentControl BorderControl { get; protected set; }
		protected internal ContentPresenter ItemsPresenter { get; protected set; }
		/// <summary>
		/// A toolbar without a Manager looks one up when it joins the visual tree; assigning it
		/// then runs OnManagerChanged.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			this.CheckUpdateManager();
			this.CheckUpdateKeyAccessHandler(e);
		}
		protected virtual void CheckUpdateKeyAccessHandler(VisualTreeAttachmentEventArgs e) {
		}
		protected internal bool IsMainMenuActivated { get; private set; }
		bool Base.IMxMainMenu.IsActivated { get { return IsMainMenuActivated; } }
		Control Base.IMxMainMenu.Control { get { return this; } }
		void Base.IMxMainMenu.Activate() {
			this.ActivateMainMenu();
		}
		void Base.IMxMainMenu.Deactivate() {
			this.DeactivateMainMenu();
		}
		/// <summary>
		/// The focused element is read before any state changes so the selection manager can
		/// remember where focus was. It returns outside MainMenu mode or when already active, then
		/// selects the first item.
		/// </summary>
		protected internal void ActivateMainMenu() {
			IInputElement? focusedControl = this.GetFocusedElement();
			if(DisplayMode != ToolbarDisplayMode.MainMenu || IsMainMenuActivated) return;
			IsMainMenuActivated = true;
			if(this.Navigation.SelectionManager != null) {
				this.Navigation.SelectionManager.FocusNavigatable = true;
				this.Navigation.SelectionManager.RememberLastFocusedItem(focusedControl);
			}
			this.Navigation.SelectFirst();
		}
		bool inDeactivateMainMenu;
		/// <summary>
		/// The flag makes a nested call during DeactivateNavigation return immediately; finally
		/// clears it even if deactivation throws.
		/// </summary>
		protected internal void DeactivateMainMenu() {
			if(DisplayMode != ToolbarDisplayMode.MainMenu || inDeactivateMainMenu) return;
			inDeactivateMainMenu = true;
			try {
				IsMainMenuActivated = false;
				this.Navigation.DeactivateNavigation(true);
			}
			finally {
				inDeactivateMainMenu = false;
			}
		}
		event EventHandler<RoutedEventArgs> MainMenuClosed {
			add { AddHandler(MainMenuClosedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
			remove { RemoveHandler(MainMenuClosedEvent, value); }
		}
		protected void RaiseMainMenuClosed() {
			RaiseEvent(new RoutedEventArgs { RoutedEvent = MainMenuClosedEvent, Source = this });
		}
		/// <summary>
		/// Keeps an explicitly assigned manager; only a null Manager is filled by lookup.
		/// </summary>
		protected virtual void CheckUpdateManager() {
			if(Manager != null) return;
			Manager = ToolbarManager.FindManager(this);
		}
		/// <summary>
		/// The old presenter's content is cleared before the new template is applied, so
		/// ToolbarControl is no longer its child when it is placed in the new PART_ItemsPresenter.
		/// The navigation list is reset because the customization button part may be a new
		/// instance.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			if(ItemsPresenter != null) ItemsPresenter.Content = null;
			base.OnApplyTemplate(e);
			DragThumb = e.NameScope.Find<ToolbarControlDragThumb>("PART_DragThumb");
			UpdateDragThumbVisibility();
			CustomizationButton = e.NameScope.Find<ToolbarCustomizationButton>("PART_CustomizationButton");
			UpdateCustomizationButtonVisibility();
			BorderControl = e.NameScope.Find<ContentControl>("PART_Border");
			ItemsPresenter = e.NameScope.Find<ContentPresenter>("PART_ItemsPresenter");
			ItemsPresenter.Content = ToolbarControl;
			SetItemsManager(Manager);
			ResetNavigatableList();
		}
		/// <summary>
		/// Runs on every measure because IsCropped can change with layout, and a cropped toolbar
		/// may show the button.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			UpdateCustomizationButtonVisibility();
			return base.MeasureOverride(availableSize);
		}
		/// <summary>
		/// The thumb shows only when the border is drawn and dragging is allowed.
		/// </summary>
		protected virtual void UpdateDragThumbVisibility() {
			if(this.DragThumb != null)
				this.DragThumb.IsVisible = this.DrawThemeBorder && GetAllowDragToolbar();
		}
		/// <summary>
		/// Null falls back to DisplayMode: only Default allows dragging, so a MainMenu toolbar with
		/// AllowDragToolbar unset cannot be dragged.
		/// </summary>
		protected virtual bool GetAllowDragToolbar() {
			if(!AllowDragToolbar.HasValue)
				return DisplayMode == ToolbarDisplayMode.Default;
			return AllowDragToolbar.Value;
		}
		/// <summary>
		/// No border hides the button even when ShowCustomizationButton is true; null again means
		/// only Default mode shows it.
		/// </summary>
		protected virtual bool GetShowCustomizationButton() {
			if(!DrawThemeBorder)
				return false;
			if(!ShowCustomizationButton.HasValue)
				return DisplayMode == ToolbarDisplayMode.Default;
			return ShowCustomizationButton.Value;
		}
		/// <summary>
		/// True only while the manager's DragToolbar is this toolbar; StartDrag and EndDrag use it
		/// to ignore repeated calls.
		/// </summary>
		protected internal bool IsDragging {
			get {
				return Manager != null && Manager.DragToolbar == this;
			}
		}
		protected internal Point DragOffset { get; set; }
		protected internal Point FloatingDragOffset { get; set; }
		protected internal void StartDrag() {
			if(IsDragging) return;
			if(Manager != null) {
				Manager.StartDragToolbar(this);
			}
		}
		protected internal void EndDrag() {
			if(!IsDragging) return;
			if(Manager != null) {
				Manager.EndDragToolbar();
			}
		}
		bool isVertical = false;
		/// <summary>
		/// Setting the same value does nothing. A change replaces Navigation, because horizontal
		/// and vertical navigation are separate classes, and updates the pseudo classes.
		/// </summary>
		protected internal bool IsVertical {
			get { return isVertical; }
			set {
				if(IsVertical == value) return;
				isVertical = value;
				this.Navigation = this.CreateNavigation();
				OnIsVerticalChanged();
			}
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public static Point DefaultFloatingDragOffset { get; internal set; }
		/// <summary>
		/// Created on the first MakeFloating and reused afterwards; MakeDocked only hides it.
		/// </summary>
		protected internal ToolbarFloatingWindow? FloatingWindow { get; internal set; }
		internal bool IsFloatingWindowVisible {
			get { return FloatingWindow != null && FloatingWindow.IsVisible; }
		}
		/// <summary>
		/// LastDockedContainer, LastDockRow, LastDockColumn and LastDockPosition are saved by
		/// MakeFloating and read by RestoreDockState.
		/// </summary>
		protected internal ToolbarContainerControl? LastDockedContainer { get; internal set; }
		protected internal int LastDockRow { get; private set; }
		protected internal int LastDockColumn { get; private set; }
		protected internal int LastDockPosition { get; private set; }
		RibbonControl? IToolbarItemsHolder.Ribbon {
			get { return this.Manager?.Ribbon; }
		}
		/// <summary>
		/// Uses ToolbarName when set, otherwise the control's Name.
		/// </summary>
		string IToolbarItemsHolder.Name {
			get {
				if(string.IsNullOrEmpty(ToolbarName))
					return Name;
				return ToolbarName;
			}
		}
		ToolbarManager? IToolbarItemsHolder.Manager {
			get { return this.Manager; }
		}
		/// <summary>
		/// Declared Items without ItemsSource; otherwise the ToolbarItem containers ToolbarControl
		/// generated.
		/// </summary>
		IEnumerable<ToolbarItem> IToolbarItemsHolder.Containers {
			get { return ItemsSource == null ? Items : ToolbarControl.ContainerGenerator.Containers.OfType<ToolbarItem>(); }
		}
		protected virtual INavigatable NavigatableCore { get { return this; } }
		INavigatable IToolbarItemsHolder.Navigatable {
			get { return this.NavigatableCore; }
		}
		/// <summary>
		/// Takes tab navigation mode from the container; without one it is Once.
		/// </summary>
		KeyboardNavigationMode INavigatable.ContainerKeyboardNavigationMode {
			get {
				if(this.Container != null)
					return KeyboardNavigation.GetTabNavigation(this.Container);
				return KeyboardNavigationMode.Once;
			}
		}
		bool INavigatable.IsMainMenu { get { return DisplayMode == ToolbarDisplayMode.MainMenu; } }
		ToolbarItemsHolderType IToolbarItemsHolder.Type {
			get { return ToolbarItemsHolderType.Toolbar; }
		}
		ToolbarDisplayMode IToolbarItemsHolder.ToolbarDisplayMode { get { return DisplayMode; } }
		void IToolbarItemsHolder.UpdateItems() {
			UpdateLayoutPanel();
		}
		void IToolbarItemsHolder.OnItemRemoved(ToolbarItem item) {
		}
		void IToolbarItemsHolder.OnItemAdded(ToolbarItem item) {
		}
		DropTargetIndicatorControl? IToolbarItemsHolder.DropIndicator {
			get { return ToolbarControl.DropIndicator; }
		}
		/// <summary>
		/// Both this control and ToolbarControl get :vertical so templates on either can style
		/// orientation.
		/// </summary>
		protected internal virtual void OnIsVerticalChanged() {
			PseudoClasses.Set(":vertical", IsVertical);
			ToolbarControl.SetPseudoClasses(":vertical", IsVertical);
		}
		protected internal virtual void UpdateOrientation() {
			if(Container != null)
				IsVertical = Container.IsVertical;
		}
		public override string ToString() {
			if(Name == null)
				return base.ToString();
			return Name;
		}
		/// <summary>
		/// Exactly one of the six dock pseudo classes is set on each of the two elements, matching
		/// DockType.
		/// </summary>
		protected virtual void UpdateDockTypeClass() {
			PseudoClasses.Set(":floating", DockType == MxToolbarDockType.Floating);
			PseudoClasses.Set(":top",DockType == MxToolbarDockType.Top);
			PseudoClasses.Set(":bottom", DockType == MxToolbarDockType.Bottom);
			PseudoClasses.Set(":left", DockType == MxToolbarDockType.Left);
			PseudoClasses.Set(":right", DockType == MxToolbarDockType.Right);
			PseudoClasses.Set(":standalone", DockType == MxToolbarDockType.Standalone);
			ToolbarControl.SetPseudoClasses(":floating", DockType == MxToolbarDockType.Floating);
			ToolbarControl.SetPseudoClasses(":top", DockType == MxToolbarDockType.Top);
			ToolbarControl.SetPseudoClasses(":bottom", DockType == MxToolbarDockType.Bottom);
			ToolbarControl.SetPseudoClasses(":left", DockType == MxToolbarDockType.Left);
			ToolbarControl.SetPseudoClasses(":right", DockType == MxToolbarDockType.Right);
			ToolbarControl.SetPseudoClasses(":standalone", DockType == MxToolbarDockType.Standalone);
		}
		/// <summary>
		/// Leaving the visual tree tells each ToolbarItem in the panel that the toolbar was
		/// removed, the same as OnRemovedFromContainer.
		/// </summary>
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnDetachedFromVisualTree(e);
			this.ClearItems();
		}
		protected virtual void ClearItems() {
			if(LayoutPanel == null) return;
			foreach(Control c in LayoutPanel.Children)
				if(c is ToolbarItem)
					((ToolbarItem)c).OnToolbarRemovedFromContainer();
		}
		protected internal virtual void OnRemovedFromContainer() {
			this.ClearItems();
		}
		protected internal virtual void OnEndDrag() {
		}
		protected internal virtual void OnStartDrag() {
		}
		/// <summary>
		/// Incrementing LayoutChangedIndex signals the item panel, as UpdateContainerLayout does
		/// for the container's panel.
		/// </summary>
		protected internal virtual void UpdateLayoutPanel() {
			if(LayoutPanel != null)
				LayoutPanel.LayoutChangedIndex++;
		}
		/// <summary>
		/// The menu key is the arrow perpendicular to the toolbar: Up or Down for a horizontal
		/// toolbar, Left or Right for a vertical one.
		/// </summary>
		protected internal bool IsOpenMenuKey(Avalonia.Input.KeyEventArgs e) {
			if(IsVertical)
				return e.Key == Avalonia.Input.Key.Left || e.Key == Avalonia.Input.Key.Right;
			return e.Key == Avalonia.Input.Key.Up || e.Key == Avalonia.Input.Key.Down;
		}
		/// <summary>
		/// Runs during tunnelling. The selected item gets the first chance to claim the key. After
		/// that, only the manager's active navigatable handles navigation keys, so toolbars that
		/// aren't active ignore them.
		/// </summary>
		void PreviewKeyDown(object? sender, KeyEventArgs e) {
			if(this.Navigation?.SelectionManager?.SelectedItem?.CanProcessKey(e) ?? false)
				return;
			if(this.Manager?.SelectionManager.ActiveNavigatable != this) return;
			if(this.Navigation?.IsNavigationKey(e) ?? false) {
				this.Navigation.OnKeyDown(e);
			}
		}
		/// <summary>
		/// Only focus arriving by Tab activates keyboard navigation here, and it selects the first
		/// item when nothing is selected yet.
		/// </summary>
		protected override void OnGotFocus(GotFocusEventArgs e) {
			base.OnGotFocus(e);
			if(this.Navigation.SelectionManager != null && e.NavigationMethod == NavigationMethod.Tab) {
				this.Navigation.SelectionManager.CheckActivateNavigation(this);
				if(this.Navigation.SelectionManager.SelectedItem == null)
					this.Navigation.SelectFirst();
			}
		}
		protected NavigationBase Navigation {
			get;
			private set;
		}
		/// <summary>
		/// Built on first use from ToolbarControl's generated containers, with the customization
		/// button appended when shown. For example, three items plus the button give a count of 4
		/// with the button at index 3. ResetNavigatableList sets it back to null.
		/// </summary>
		List<INavigationItem>? navigatableList = null;
		internal List<INavigationItem> NavigatableList {
			get {
				if(navigatableList == null) {
					navigatableList = new NavigatableHelper().GetNavigatableList(this.ToolbarControl.ContainerGenerator);
					if(GetShowCustomizationButton())
						navigatableList.Add(CustomizationButton);
				}
				return navigatableList;
			}
		}
		Control INavigatable.Control {
			get { return this; }
		}
		/// <summary>
		/// Counts the cached navigation list, so it includes the customization button when that is
		/// shown.
		/// </summary>
		int INavigatable.ItemCount {
			get { return this.NavigatableList.Count; }
		}
		NavigationBase INavigatable.Navigation {
			get { return this.Navigation; }
		}
		SelectionManager? INavigatable.SelectionManager {
			get { return Manager?.SelectionManager; }
		}
		KeyTipManager? INavigatable.KeyTipManager {
			get { return Manager?.KeyTipManager; }
		}
		/// <summary>
		/// Chosen from IsVertical at the time of the call; the IsVertical setter calls it again on
		/// change.
		/// </summary>
		protected virtual NavigationBase CreateNavigation() {
			if(IsVertical)
				return new ToolbarVerticalNavigation(this);
			else
				return new ToolbarHorizontalNavigation(this);
		}
		int INavigatable.IndexOf(INavigationItem item) {
			return this.NavigatableList.IndexOf(item);
		}
		INavigationItem INavigatable.GetItem(int index) {
			return this.NavigatableList[index];
		}
		public int ItemCount { get { return this.ToolbarControl.ItemCount; } }
		/// <summary>
		/// Set by OnDockTypeChanged when floating had to wait for a visible window.
		/// </summary>
		internal bool RestoreFloatingWhenAttached { get; set; }
		/// <summary>
		/// A private toolbar is not added to Manager.Toolbars when a manager is assigned.
		/// </summary>
		protected internal bool IsPrivate { get; set; }
		void IToolbarItemsHolder.ShowDropTarget(ToolbarItem item, bool show) {
			this.ToolbarControl.DropIndicator?.Show(item, show);
		}
		/// <summary>
		/// Places the indicator before the whole toolbar instead of before one item.
		/// </summary>
		void IToolbarItemsHolder.ShowDropTarget(bool show) {
			if(this.ToolbarControl.DropIndicator != null) {
				this.ToolbarControl.DropIndicator.TargetPosition = DropTargetPosition.Before;
				this.ToolbarControl.DropIndicator?.Show(this, show);
			}
		}
		/// <summary>
		/// Does nothing unless IsGeneratedContainer. Clearing ItemsSource restores the declared
		/// Items, and clearing Manager runs the detach path in OnManagerChanged.
		/// </summary>
		public void ClearGeneratedToolbar() {
			if(!IsGeneratedContainer)
				return;
			ItemsSource = null;
			Manager = null;
		}
		internal void BeginUpdate() {
			lockUpdate++;
		}
		/// <summary>
		/// Releases one lock and relayouts when the count is zero. For example, a count of 2
		/// becomes 1 with no layout, and the next call takes it to 0 and relayouts. Called at 0, it
		/// relayouts again.
		/// </summary>
		internal void EndUpdate() {
			CancelUpdate();
			if(lockUpdate == 0)
				UpdateContainerLayout();
		}
		/// <summary>
		/// Releases one lock without triggering layout; the count never drops below zero.
		/// </summary>
		internal void CancelUpdate() {
			if(lockUpdate > 0)
				lockUpdate--;
		}
		protected virtual bool AllowCustomizationButtonWhenCropped { get { return true; } }
		/// <summary>
		/// Shows the button when configured to, or when the toolbar is cropped and the hook allows
		/// it. For example, ShowCustomizationButton false with IsCropped true still shows it.
		/// </summary>
		internal void UpdateCustomizationButtonVisibility() {
			bool show = GetShowCustomizationButton() || (IsCropped && AllowCustomizationButtonWhenCropped);
			UpdateCustomizationButtonVisibility(show);
		}
		/// <summary>
		/// Does nothing before the template supplies the button. Otherwise it sets both the
		/// read-only property and the part's visibility.
		/// </summary>
		internal void UpdateCustomizationButtonVisibility(bool show) {
			if(CustomizationButton == null)
				return;
			CustomizationButtonVisible = show;
			CustomizationButton.IsVisible = show;
		}
		/// <summary>
		/// Unlike GetShowCustomizationButton, it ignores DrawThemeBorder and DisplayMode; null
		/// means true.
		/// </summary>
		public bool GetAllowCustomization() {
			if(ShowCustomizationButton.HasValue)
				return ShowCustomizationButton.Value;
			return true;
		}
		internal void ResetNavigatableList() {
			this.navigatableList = null;
		}
		/// <summary>
		/// Sets the window's HideToolbarOnClose from the argument before closing it.
		/// </summary>
		internal void CloseFloatingWindow(bool hideToolbar) {
			FloatingWindow.HideToolbarOnClose = hideToolbar;
			FloatingWindow.Close();
		}
		internal bool GetAllowVisibilityCustomization() {
			if(AllowVisibilityCustomization.HasValue)
				return AllowVisibilityCustomization.Value;
			return DisplayMode != ToolbarDisplayMode.MainMenu;
		}
		/// <summary>
		/// None maps to no class; any other mode gives its class name.
		/// </summary>
		internal string GetContentLayoutClass() {
			switch(GetToolbarLayoutMode()) {
				case MxRotateOperationMode.None :
					return null;
				case MxRotateOperationMode.RotateClockwice :
					return "RotateClockwice";
				default:
					return "RotateCounterClockwice";
			}
		}
		/// <summary>
		/// Only a vertical toolbar inside a container rotates; rotation values not listed fall back
		/// to RotateClockwice.
		/// </summary>
		internal MxRotateOperationMode GetToolbarLayoutMode() {
			if(Container == null || !IsVertical)
				return MxRotateOperationMode.None;
			switch(Container.VerticalTextRotation) {
				case VerticalTextRotation.RotateClockwise:
					return MxRotateOperationMode.RotateClockwice;
				case VerticalTextRotation.RotateCounterClockwise:
					return MxRotateOperationMode.RotateCounterClockwice;
				default:
					return MxRotateOperationMode.RotateClockwice;
			}
		}
		bool IToolbarItemsHolder.IsVisible {
			get { return this.IsVisible; }
		}
	}
}
