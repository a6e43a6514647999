/*
 * An ItemsControl that holds toolbars docked on one side, standalone or floating, and links them
 * to a ToolbarManager. The dock type sets the orientation and the styling pseudo-classes, and
 * orientation changes are passed to every toolbar. When attached to the visual tree, a
 * non-floating container looks up its manager. That registers the container in the manager's
 * Containers list and moves toolbars in both directions. Every change to Items updates each
 * toolbar's Container back-reference and increments the layout panel's LayoutChangedIndex to force
 * a re-measure. Items that are not toolbars get generated Toolbar containers. A right-click menu
 * lists toolbars as visibility check items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Utils;
namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class ToolbarContainerControl : ItemsControl {
	public static readonly DirectProperty<ToolbarContainerControl, MxToolbarOrientation> OrientationProperty;
	public static readonly DirectProperty<ToolbarContainerControl, ToolbarManager> ManagerProperty;
	public static readonly DirectProperty<ToolbarContainerControl, MxToolbarContainerDockType> DockTypeProperty;
	public static readonly DirectProperty<ToolbarContainerControl, bool> DrawBackgroundProperty;
	public static readonly DirectProperty<ToolbarContainerControl, bool?> AllowCustomizationMenuProperty;
	public static readonly DirectProperty<ToolbarContainerControl, VerticalTextRotation> VerticalTextRotationProperty;
	VerticalTextRotation verticalTextRotation;
	bool? allowCustomizationMenu;
	bool drawBackground;
	MxToolbarContainerDockType dockType;
	bool isFloatingContainer;
	ToolbarManager manager;
	MxToolbarOrientation orientation;
	public VerticalTextRotation VerticalTextRotation {
		get { return verticalTextRotation; }
		set { SetAndRaise(VerticalTextRotationProperty, ref verticalTextRotation, value); }
	}
	public bool? AllowCustomizationMenu {
		get { return allowCustomizationMenu; }
		set { SetAndRaise(AllowCustomizationMenuProperty, ref allowCustomizationMenu, value); }
	}
	public bool DrawBackground {
		get { return drawBackground; }
		set { SetAndRaise(DrawBackgroundProperty, ref drawBackground, value); }
	}
	static ToolbarContainerControl() {
		OrientationProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, MxToolbarOrientation>(nameof(Orientation), o => o.Orientation, (o, v) => o.Orientation = v, MxToolbarOrientation.Horizontal);
		ManagerProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, ToolbarManager>(nameof(Manager), o => o.Manager, (o, value) => o.Manager = value, null);
		DockTypeProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, MxToolbarContainerDockType>(nameof(DockType), o => o.DockType, (o, value) => o.DockType = value, MxToolbarContainerDockType.Top);
		DrawBackgroundProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, bool>(nameof(DrawBackground), o => o.DrawBackground, (o, value) => o.DrawBackground = value, true);
		AllowCustomizationMenuProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, bool?>(nameof(AllowCustomizationMenu), o => o.AllowCustomizationMenu, (o, v) => o.AllowCustomizationMenu = v, null);
		VerticalTextRotationProperty = AvaloniaProperty.RegisterDirect<ToolbarContainerControl, VerticalTextRotation>(nameof(VerticalTextRotation), o => o.VerticalTextRotation, (o, v) => o.VerticalTextRotation = v, VerticalTextRotation.Default);
		// Only orientation is registered as affecting measure; the other properties act through
		// the change handlers below.
		AffectsMeasure<ToolbarContainerControl>(OrientationProperty);
	}
	public ToolbarContainerControl() {
		// Direct properties read the field, so it is set to match the default of true registered
		// for DrawBackgroundProperty.
		drawBackground = true;
		// Listening to Items keeps the Container back-reference correct for every add and remove,
		// including direct Items edits that bypass AddToolbar.
		Items.CollectionChanged += ItemsCollectionChanged;
		// Contained tab navigation keeps Tab focus cycling among the toolbars of this container.
		KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Contained);
	}
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		// This runs before the base handler applies the new source, so the containers realized for
		// the old source can still be cleared.
		if(change.Property == ItemsControl.ItemsSourceProperty)
			OnItemSourcePropertyChanged(change);
		base.OnPropertyChanged(change);
		if(change.Property == DockTypeProperty) {
			// OnDockTypeChanged may assign Orientation, which raises OrientationProperty and comes
			// back into this method for that change.
			OnDockTypeChanged();
			return;
		}
		if(change.Property == VerticalTextRotationProperty) {
			OnVerticalLayoutModeChanged();
		}
		if(change.Property == ManagerProperty) {
			OnManagerChanged(change.GetOldValue<ToolbarManager>());
			return;
		}
		if(change.Property == OrientationProperty) {
			OnOrientationChanged();
			return;
		}
		if(change.Property == DrawBackgroundProperty) {
			OnDrawBackgroundChanged();
		}
	}
	/// <summary>
	/// Only generated toolbars are cleared; Toolbar instances placed directly as items keep their
	/// state.
	/// </summary>
	void OnItemSourcePropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		foreach(Control item in GetRealizedContainers()) {
			Toolbar? toolbar = item as Toolbar;
			if(toolbar?.IsGeneratedContainer == true)
				toolbar.ClearGeneratedToolbar();
		}
	}
	public MxToolbarContainerDockType DockType {
		get { return dockType; }
		set { SetAndRaise(DockTypeProperty, ref dockType, value); }
	}
	protected virtual void OnDrawBackgroundChanged() {
		// ":noborder" is on exactly when DrawBackground is false.
		PseudoClasses.Set(":noborder", !DrawBackground);
	}
	internal bool IsFloatingContainer {
		get { return isFloatingContainer; }
		// Floating status changes which pseudo-classes apply and whether orientation follows the
		// dock type, so the dock handling is rerun.
		set {
			if(IsFloatingContainer == value) return;
			isFloatingContainer = value;
			OnDockTypeChanged();
		}
	}
	protected virtual void OnVerticalLayoutModeChanged() {
		// Text rotation only matters for vertical layout. The union covers toolbars added as items
		// and generated ones, and lists a toolbar found in both only once.
		if(!IsVertical) return;
		foreach(Toolbar item in Items.OfType<Toolbar>().Union(GetRealizedContainers().OfType<Toolbar>())) {
			item.UpdateLayoutPanel();
		}
	}
	protected virtual void OnDockTypeChanged() {
		// Left or Right gives Vertical, and Top or Bottom gives Horizontal. Floating and
		// standalone containers keep their orientation. The assignment still goes through the
		// coercing setter.
		if(!IsFloatingContainer && DockType != MxToolbarContainerDockType.Standalone) {
			Orientation = (DockType == MxToolbarContainerDockType.Left || DockType == MxToolbarContainerDockType.Right) ? MxToolbarOrientation.Vertical : MxToolbarOrientation.Horizontal;
		}
		OnDrawBackgroundChanged();
		// A floating container sets only ":floating". A docked one sets at most one of the five
		// dock pseudo-classes.
		PseudoClasses.Set(":floating", IsFloatingContainer);
		PseudoClasses.Set(":top", !IsFloatingContainer && DockType == MxToolbarContainerDockType.Top);
		PseudoClasses.Set(":bottom", !IsFloatingContainer && DockType == MxToolbarContainerDockType.Bottom);
		PseudoClasses.Set(":left", !IsFloatingContainer && DockType == MxToolbarContainerDockType.Left);
		PseudoClasses.Set(":right", !IsFloatingContainer && DockType == MxToolbarContainerDockType.Right);
		PseudoClasses.Set(":standalone", !IsFloatingContainer && DockType == MxToolbarContainerDockType.Standalone);
	}
	public ToolbarManager Manager {
		get { return manager; }
		set { SetAndRaise(ManagerProperty, ref manager, value); }
	}
	/// <summary>
	/// The container is added to the new manager only if it is not already listed, and only then
	/// are toolbars exchanged. Its own toolbars go to the manager first, and then matching manager
	/// toolbars are pulled in.
	/// </summary>
	protected virtual void OnManagerChanged(ToolbarManager? prev) {
		if(prev != null)
			prev.Containers.Remove(this);
		if(Manager != null && !Manager.Containers.Contains(this)) {
			Manager.Containers.Add(this);
			AddToolbarsToManager();
			AddToolbarsFromManager();
		}
	}
	/// <summary>
	/// Pulls in a manager toolbar only if it has no container or sits in a container with another
	/// DockType. Its own DockType must also equal this container's mapped dock type, and it must
	/// not already be here. AddToolbar detaches it from any old container.
	/// </summary>
	protected virtual void AddToolbarsFromManager() {
		if(Manager == null) return;
		// A snapshot taken before the loop, so membership is checked against the items present
		// when the pull started.
		List<Toolbar> containerToolbars = Items.OfType<Toolbar>().ToList();
		foreach(Toolbar toolbar in Manager.Toolbars) {
			if(toolbar.Container == null || toolbar.Container.DockType != DockType)
				if(toolbar.DockType == ToToolbarDockType() && !containerToolbars.Contains(toolbar))
					AddToolbar(toolbar);
		}
	}
	internal MxToolbarDockType ToToolbarDockType() {
		return Toolbar.ToToolbarDockType(this);
	}
	protected virtual void AddToolbarsToManager() {
		if(Manager == null) return;
		// Private toolbars are never registered with the manager, and toolbars it already lists
		// are skipped.
		foreach(Toolbar toolbar in Items.OfType<Toolbar>().ToList()) {
			if(toolbar != null && !Manager.Toolbars.Contains(toolbar) && !toolbar.IsPrivate)
				Manager.Toolbars.Add(toolbar);
		}
	}
	public MxToolbarOrientation Orientation {
		get { return orientation; }
		set {
			// Coercion runs before the value is stored, so bindings and SetValue through the
			// direct property also cannot set an orientation that contradicts a docked side.
			value = CoerceOrientation(value);
			SetAndRaise(OrientationProperty, ref orientation, value);
		}
	}
	protected virtual void OnOrientationChanged() {
		// Each toolbar refreshes its own orientation first, then the ":vertical" pseudo-class is
		// updated for styling.
		foreach(Toolbar? toolbar in Items.OfType<Toolbar>().Union(GetRealizedContainers().OfType<Toolbar>())) {
			toolbar?.UpdateOrientation();
		}
		PseudoClasses.Set(":vertical", Orientation == MxToolbarOrientation.Vertical);
	}
	/// <summary>
	/// Top, Bottom and Floating force Horizontal, and Left and Right force Vertical. Any other
	/// mapped dock type keeps the requested value. For example, Vertical requested for a Top
	/// mapping returns Horizontal.
	/// </summary>
	protected MxToolbarOrientation CoerceOrientation(MxToolbarOrientation value) {
		MxToolbarDockType dockType = ToToolbarDockType();
		if(dockType == MxToolbarDockType.Top || dockType == MxToolbarDockType.Bottom || dockType == MxToolbarDockType.Floating)
			return MxToolbarOrientation.Horizontal;
		if(dockType == MxToolbarDockType.Left || dockType == MxToolbarDockType.Right)
			return MxToolbarOrientation.Vertical;
		return value;
	}
	public bool RemoveToolbar(Toolbar toolbar) {
		// Generated containers belong to item generation and cannot be removed this way. Returns
		// false for those and for toolbars not in Items.
		if(toolbar.IsGeneratedContainer) return false;
		if(!Items.Contains(toolbar))
			return false;
		// Items.Remove triggers ItemsCollectionChanged, which clears Container before
		// OnRemovedFromContainer is called.
		Items.Remove(toolbar);
		toolbar.OnRemovedFromContainer();
		return true;
	}
	/// <summary>
	/// Assigned by the layout panel when it finds this container during measure.
	/// </summary>
	protected internal ToolbarContainerLayoutPanel? PanelCore { get; internal set; }
	protected internal ToolbarContainerPanelLayoutCalculator? Calculator { get { return PanelCore?.Calculator; } }
	/// <summary>
	/// Before the first measure creates a calculator, the whole Bounds serve as the drop area.
	/// </summary>
	protected internal Rect DropAreaBounds { get { return Calculator == null ? Bounds : Calculator.DropAreaBounds; } }
	/// <summary>
	/// The same size as Bounds but at origin 0,0, in this control's own coordinates.
	/// </summary>
	protected internal Rect ClientBounds { get { return new Rect(0, 0, Bounds.Width, Bounds.Height); } }
	public bool IsVertical { get { return Orientation == MxToolbarOrientation.Vertical; } }
	public bool AddToolbar(Toolbar toolbar) {
		// A toolbar in another container is removed from there first. Returns false for generated
		// containers and when the toolbar is already here.
		if(toolbar.IsGeneratedContainer) return false;
		if(toolbar.Container != null && !Object.Equals(toolbar.Container, this))
			toolbar.Container.RemoveToolbar(toolbar);
		if(Items.Contains(toolbar))
			return false;
		Items.Add(toolbar);
		return true;
	}
	protected void ItemsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
		// Old items are cleared before new ones are set, so a replace ends with the toolbar
		// pointing at this container. The index increment makes the panel re-measure.
		ClearContainer(e.OldItems);
		SetContainer(e.NewItems, this);
		if(PanelCore != null)
			PanelCore.LayoutChangedIndex++;
	}
	void ClearContainer(System.Collections.IList? items) {
		if(items == null) return;
		for(int i = 0; i < items.Count; i++) {
			Toolbar? c = items[i] as Toolbar;
			// The reference is cleared only if it still points here, so a container that another
			// control has already set is not wiped.
			if(c != null && c.Container == this)
				c.Container = null;
		}
	}
	void SetContainer(System.Collections.IList? items, ToolbarContainerControl control) {
		if(items == null) return;
		for(int i = 0; i < items.Count; i++) {
			Toolbar? c = items[i] as Toolbar;
			if(c != null)
				c.Container = control;
		}
	}
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		// Without platform transparency support, shadows are turned off through ":no-shadow".
		PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
		// Floating containers skip the visual-tree lookup and keep whatever Manager they already
		// have.
		if(!IsFloatingContainer) {
			Manager = ToolbarManager.FindManager(this);
		}
	}
	public override string ToString() {
		return DockType.ToString();
	}
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// Every item gets a container and shares one recycle key. Toolbar items are returned as
		// their own container below.
		recycleKey = DefaultRecycleKey;
		return true;
	}
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		if(item is Toolbar toolbar)
			return toolbar;
		// The data template result is used only if it builds a Toolbar; otherwise a plain Toolbar
		// is created. In both cases it is marked generated and given the item as DataContext.
		IDataTemplate? template = this.FindDataTemplate(item, null);
		Toolbar? ret = null;
		if(template != null)
			ret = template.Build(item) as Toolbar;
		if(ret == null)
			ret = new Toolbar();
		ret.IsGeneratedContainer = true;
		ret.DataContext = item;
		return ret;
	}
	protected override void ClearContainerForItemOverride(Control container) {
		Toolbar? toolbar = container as Toolbar;
		// Only generated toolbars are reset when released; explicit Toolbar items are left
		// untouched.
		if(toolbar?.IsGeneratedContainer == true)
			toolbar.ClearGeneratedToolbar();
	}
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		// The menu is created on the first right-click that is allowed and reused afterwards. It
		// opens at the pointer position.
		if(e.GetCurrentPoint(this).Properties.IsRightButtonPressed && GetAllowCustomizationMenu()) {
			CustomizationMenu ??= CreateCustomizationMenuCore();
			CustomizationMenu.OpenPopup(this, this, e.GetPosition(this));
			base.OnPointerPressed(e);
		}
	}
	protected internal PopupMenu? CustomizationMenu { get; private set; }
	bool GetAllowCustomizationMenu() {
		// An explicit value wins. When unset, the manager's AllowContainerCustomizationMenu
		// decides, and with no manager the menu is allowed.
		if(AllowCustomizationMenu.HasValue)
			return AllowCustomizationMenu.Value;
		return Manager == null || Manager.AllowContainerCustomizationMenu;
	}
	PopupMenu CreateCustomizationMenuCore() {
		PopupMenu ret = CreateCustomizationMenu();
		// Marked internal with a right indent of 20. Its contents are rebuilt on each Opening
		// rather than at creation.
		ret.IsInternal = true;
		ret.ContentRightIndent = 20;
		ret.Opening += CustomizationMenuOnOpening;
		return ret;
	}
	void CustomizationMenuOnOpening(object? sender, CancelEventArgs e) {
		if(CustomizationMenu == null) return;
		// The list is rebuilt on every opening, so it reflects the toolbars present at that
		// moment.
		CustomizationMenu.Items.Clear();
		if(Manager != null)
			AddToolbarsToCustomizationMenu(Manager);
		else AddToolbarsToCustomizationMenu(this);
		CheckAddCustomizationWindowItem();
	}
	void AddToolbarsToCustomizationMenu(ToolbarManager mgr) {
		// With a manager, the menu lists every manager toolbar that allows visibility
		// customization, from any container.
		foreach(Toolbar toolbar in mgr.Toolbars) {
			if(toolbar.GetAllowVisibilityCustomization())
				CustomizationMenu!.Items.Add(CreateToolbarCustomizationItem(toolbar));
		}
	}
	void AddToolbarsToCustomizationMenu(ToolbarContainerControl control) {
		foreach(object? item in control.Items) {
			// Without a manager, only this container's toolbars are listed, excluding those shown
			// as a main menu.
			if(item is Toolbar toolbar && toolbar.DisplayMode != ToolbarDisplayMode.MainMenu)
				CustomizationMenu!.Items.Add(CreateToolbarCustomizationItem(toolbar));
		}
	}
	void CheckAddCustomizationWindowItem() {
		if(CustomizationMenu == null) return;
		// The customize item is shown when there is no manager or the manager allows
		// customization. It is created once and re-added on each rebuild.
		if(Manager == null || Manager.AllowCustomization) {
			CustomizationWindowItem ??= CreateCustomizationWindowItem();
			CustomizationMenu.Items.Add(CustomizationWindowItem);
		}
	}
	protected ToolbarItem? CustomizationWindowItem { get; private set; }
	ToolbarItem CreateCustomizationWindowItem() {
		ToolbarButtonItem ret = new ToolbarButtonItem() {
			Header = Customization.Resources.ButtonCustomize,
			ShowSeparator = true,
			IsInternal = true,
		};
		// With no manager the click does nothing, because of the null-conditional call.
		ret.Click += (d, e) => Manager?.ShowCustomizationWindow();
		return ret;
	}
	ToolbarCheckItem CreateToolbarCustomizationItem(Toolbar tb) {
		ToolbarCheckItem ret = new ToolbarCheckItem() {
			Header = tb.ToolbarName,
			IsInternal = true
		};
		// The check state is bound to the toolbar's IsVisible, so the item reflects its
		// visibility. Keeping the menu open lets several toolbars be toggled in one go.
		ret.Bind(ToolbarCheckItem.IsCheckedProperty, new Binding("IsVisible") { Source = tb });
		ret.CloseMenuOnClick = false;
		return ret;
	}
	/// <summary>
	/// Override to supply another menu type; CreateCustomizationMenuCore still applies the internal
	/// settings and the Opening handler.
	/// </summary>
	protected virtual PopupMenu CreateCustomizationMenu() {
		return new PopupMenu();
	}
	public void ShowCustomizationMenu() {
		CustomizationMenu ??= CreateCustomizationMenuCore();
		// Opens at the container's bottom-left corner rather than at a pointer position.
		CustomizationMenu.OpenPopup(this, this, new Point(0, Bounds.Height));
	}
}
