/*
 * Hosts a docking layout made of one Root group plus manager-level float groups, auto-hide groups
 * and closed panes, and tracks the single active dock item. Public operations such as Float, Dock
 * and Close forward to a lazily created DockController. Layout changes run inside BeginUpdate
 * scopes, which defer logical-child removals and activation requests until OnEndUpdate settles
 * them. Entries of ItemsSource become containers through the nested ItemsGenerator and are placed
 * by an item adapter. Saving and restoring hook SerializationManager events: names and parent
 * names are stamped before writing, and the tree is rebuilt from the restored items after reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.TrialWatermark;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
	public class DockManager : TemplatedControl {
		private readonly AutoHideGroupCollection autoHideGroups;
		private readonly FloatGroupCollection floatGroups;
		private readonly ClosedPaneCollection closedPanes;
		/// <summary>
		/// Registration of the current Root's drag layer; it is disposed whenever Root changes,
		/// which drops the old root's layer from the layers list.
		/// </summary>
		private IDisposable rootLayerDisposable;
		/// <summary>
		/// Defers removal of logical children while an update is in progress, so items moved inside
		/// one update never leave the logical tree.
		/// </summary>
		private readonly LogicalChildrenHelper logicalChildrenHelper;
		private DockItemBase activeDockItem;
		/// <summary>
		/// Item requested by Activate while the update locker is engaged; OnEndUpdate applies it
		/// only if it is still present and attached, then clears it.
		/// </summary>
		private DockItemBase pendingActiveDockItem;
		/// <summary>
		/// Its Unlocked event drives OnEndUpdate, which settles activation after a batch of layout
		/// changes.
		/// </summary>
		private readonly Locker updateLocker;
		private DockController dockController;
		private readonly ItemsGenerator itemsGenerator;
		/// <summary>
		/// Activation change not yet reported through DockItemActivated; further changes before it
		/// is raised only replace its NewItem.
		/// </summary>
		private ActivateItemOperation activateItemOperation;
		/// <summary>
		/// Non-null exactly while a document switcher window is open; ShowDocumentSwitcher and
		/// HideDocumentSwitcher keep that invariant.
		/// </summary>
		private DocumentSwitcherWindow switcherWindow;
		/// <summary>
		/// Window whose key events were hooked in OnLoaded, kept so OnUnloaded can remove the same
		/// handlers.
		/// </summary>
		private Window ownerWindow;

		public static readonly StyledProperty<DockGroup> RootProperty =
			AvaloniaProperty.Register<DockManager, DockGroup>(nameof(Root));
		/// <summary>
		/// Registered as inherited, so once the constructor sets it on the manager, every
		/// descendant element can resolve its DockManager through GetDockManager.
		/// </summary>
		public static readonly AttachedProperty<DockManager> DockManagerProperty =
			AvaloniaProperty.RegisterAttached<DockManager, AvaloniaObject, DockManager>("DockManager", null, true);
		/// <summary>
		/// Also inherited, so elements inside a dock item can look up the item that contains them.
		/// </summary>
		public static readonly AttachedProperty<DockItemBase> DockItemProperty =
			AvaloniaProperty.RegisterAttached<DockManager, AvaloniaObject, DockItemBase>("DockItem", null, true);
		public static readonly StyledProperty<AutoHideMode> AutoHideModeProperty =
			AvaloniaProperty.Register<DockManager, AutoHideMode>(nameof(AutoHideMode), AutoHideMode.Default);
		public static readonly StyledProperty<bool> AutoHideOnlyActivePaneProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(AutoHideOnlyActivePane), false);
		public static readonly StyledProperty<bool> CloseOnlyActivePaneProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(CloseOnlyActivePane), true);
		public static readonly StyledProperty<bool> ShowAutoHideExpandButtonProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(ShowAutoHideExpandButton), false);
		/// <summary>
		/// Direct, read-only from outside: only Activate, Deactivate and the activation helpers
		/// change it, through the private setter.
		/// </summary>
		public static readonly DirectProperty<DockManager, DockItemBase> ActiveDockItemProperty =
			AvaloniaProperty.RegisterDirect<DockManager, DockItemBase>(nameof(ActiveDockItem), x => x.ActiveDockItem);
		public static readonly StyledProperty<IList> ItemsSourceProperty =
			AvaloniaProperty.Register<DockManager, IList>(nameof(ItemsSource));
		public static readonly StyledProperty<IDockManagerItemAdapter> ItemAdapterProperty =
			AvaloniaProperty.Register<DockManager, IDockManagerItemAdapter>(nameof(ItemAdapter));
		public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty =
			AvaloniaProperty.Register<DockManager, IDataTemplate>(nameof(ItemTemplate));
		public static readonly StyledProperty<IDataTemplate> ItemContentTemplateProperty =
			AvaloniaProperty.Register<DockManager, IDataTemplate>(nameof(ItemContentTemplate));
		public static readonly StyledProperty<bool> OwnsFloatingDockPanesProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(OwnsFloatingDockPanes), true);
		public static readonly StyledProperty<bool> OwnsFloatingDocumentsProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(OwnsFloatingDocuments), true);
		internal static readonly StyledProperty<bool> ShowFloatWindowsInTaskbarProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(ShowFloatWindowsInTaskbar), true);
		public static readonly StyledProperty<bool> AllowFreeDocumentLayoutProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(AllowFreeDocumentLayout), false);
		public static readonly StyledProperty<bool> AllowDocumentSwitcherProperty =
			AvaloniaProperty.Register<DockManager, bool>(nameof(AllowDocumentSwitcher), true);

		/// <summary>
		/// Direct routing means these events are raised on the manager only and neither bubble nor
		/// tunnel.
		/// </summary>
		public static readonly RoutedEvent<DockOperationStartingEventArgs> DockOperationStartingEvent =
			RoutedEvent.Register<DockManager, DockOperationStartingEventArgs>(nameof(DockOperationStarting), RoutingStrategies.Direct);
		public static readonly RoutedEvent<DockOperationCompletedEventArgs> DockOperationCompletedEvent =
			RoutedEvent.Register<DockManager, DockOperationCompletedEventArgs>(nameof(DockOperationCompleted), RoutingStrategies.Direct);
		public static readonly RoutedEvent<DockItemStartFloatDraggingEventArgs> DockItemStartFloatDraggingEvent =
			RoutedEvent.Register<DockManager, DockItemStartFloatDraggingEventArgs>(nameof(DockItemStartFloatDragging), RoutingStrategies.Direct);
		public static readonly RoutedEvent<DockItemEndFloatDraggingEventArgs> DockItemEndFloatDraggingEvent =
			RoutedEvent.Register<DockManager, DockItemEndFloatDraggingEventArgs>(nameof(DockItemEndFloatDragging), RoutingStrategies.Direct);
		internal static readonly RoutedEvent<DockItemFloatDraggingEventArgs> DockItemFloatDraggingEvent =
			RoutedEvent.Register<DockManager, DockItemFloatDraggingEventArgs>(nameof(DockItemFloatDragging), RoutingStrategies.Direct);
		public static readonly RoutedEvent<DockItemContextMenuOpeningEventArgs> DockItemContextMenuOpeningEvent =
			RoutedEvent.Register<DockManager, DockItemContextMenuOpeningEventArgs>(nameof(DockItemContextMenuOpening), RoutingStrategies.Direct);
		internal static readonly RoutedEvent<DockItemContextMenuOpenedEventArgs> DockItemContextMenuOpenedEvent =
			RoutedEvent.Register<DockManager, DockItemContextMenuOpenedEventArgs>(nameof(DockItemContextMenuOpened), RoutingStrategies.Direct);
		public static readonly RoutedEvent<DockItemEventArgs> RegisterDockItemEvent =
			RoutedEvent.Register<DockManager, DockItemEventArgs>(nameof(RegisterDockItem), RoutingStrategies.Direct);

		/// <summary>
		/// Sentinel parent names written into SerializableParentName for items that belong to a
		/// manager-level slot rather than to a DockGroup; RestoreItemRelations matches on them when
		/// rebuilding.
		/// </summary>
		private const string RootCollection = "$$Root";
		private const string FloatGroupsCollection = "$$FloatGroups";
		private const string AutoHideGroupCollection = "$$AutoHideGroups";
		private const string ClosedPanesCollection = "$$ClosedPanes";
		/// <summary>
		/// Exists only between the start and end of one save or restore pass; both end handlers
		/// clear it and set it to null.
		/// </summary>
		private DockManagerSerializationInfo serializationInfo;

		/// <summary>
		/// Class handlers route property changes to instance methods, so they fire for every
		/// DockManager no matter how the value was set.
		/// </summary>
		static DockManager() {
			RootProperty.Changed.AddClassHandler<DockManager>((x, e) => x.OnRootChanged(e));
			ActiveDockItemProperty.Changed.AddClassHandler<DockManager>((x, e) =>
				x.OnActiveDockItemChanged(e.GetOldValue<DockItemBase>(), e.GetNewValue<DockItemBase>()));
			ItemsSourceProperty.Changed.AddClassHandler<DockManager>((x, e) =>
				x.OnItemsSourceChanged(e.GetOldValue<IList>(), e.GetNewValue<IList>()));
			AutoHideOnlyActivePaneProperty.Changed.AddClassHandler<DockManager>((x, _) => x.OnAutoHideOnlyActivePaneChanged());
		}

		/// <summary>
		/// Only takes effect on Windows; UseNativeDragging returns false on other systems
		/// regardless of this flag.
		/// </summary>
		private bool useNativeDragging = true;
		/// <summary>
		/// Drag layers for the root group, float groups and auto-hide trays, added by RegisterLayer
		/// and removed by disposing its return value.
		/// </summary>
		private readonly List<IDragLayer> layers = new List<IDragLayer>();
		/// <summary>
		/// Tray and pane pair for each side, rebuilt from template parts in OnApplyTemplate; either
		/// half may be null if the template lacks it.
		/// </summary>
		private readonly Dictionary<Dock, (AutoHideTray, AutoHidePane)> autoHideElements = new Dictionary<Dock, (AutoHideTray, AutoHidePane)>();
		/// <summary>
		/// Used by ItemsGenerator whenever ItemAdapter is null.
		/// </summary>
		private readonly IDockManagerItemAdapter defaultItemAdapter = new DefaultItemAdapter();

		/// <summary>
		/// Setting the inherited DockManager property on itself lets all descendants find this
		/// manager. The serialization handlers tie SaveLayout and RestoreLayout to the naming and
		/// rebuilding steps further down.
		/// </summary>
		public DockManager() {
			SetDockManager(this, this);
			itemsGenerator = new ItemsGenerator(this);
			DragService = new DockManagerDragService(this);
			CommandService = new DockManagerCommandService(this);
			InteractionService = new DockManagerInteractionService(this);
			PointerEventHandler = new DockManagerPointerEventHandler(this);
			InputProcessScheduler = new DockManagerInputProcessScheduler(this);
			autoHideGroups = new AutoHideGroupCollection(this);
			floatGroups = new FloatGroupCollection(this);
			closedPanes = new ClosedPaneCollection(this);
			logicalChildrenHelper = new LogicalChildrenHelper(this);
			updateLocker = new Locker();
			updateLocker.Unlocked += (_, _) => OnEndUpdate();
			AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing);
			AddHandler(SerializationManager.EndDeserializingEvent, new Action<object, EndSerializationEventArgs>(OnEndDeserializing));
			AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing);
			AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing);
			AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties);
			TrialWatermarkManager.Register(this);
		}

		/// <summary>
		/// Plain CLR event raised by RaiseDockItemActivated, and only when the reported old and new
		/// items differ.
		/// </summary>
		public event EventHandler<DockItemActivatedEventArgs> DockItemActivated;

		public event EventHandler<DockOperationStartingEventArgs> DockOperationStarting {
			add { AddHandler(DockOperationStartingEvent, value); }
			remove { RemoveHandler(DockOperationStartingEvent, value); }
		}
		public event EventHandler<DockOperationCompletedEventArgs> DockOperationCompleted {
			add { AddHandler(DockOperationCompletedEvent, value); }
			remove { RemoveHandler(DockOperationCompletedEvent, value); }
		}
		public event EventHandler<DockItemStartFloatDraggingEventArgs> DockItemStartFloatDragging {
			add { AddHandler(DockItemStartFloatDraggingEvent, value); }
			remove { RemoveHandler(DockItemStartFloatDraggingEvent, value); }
		}
		public event EventHandler<DockItemEndFloatDraggingEventArgs> DockItemEndFloatDragging {
			add { AddHandler(DockItemEndFloatDraggingEvent, value); }
			remove { RemoveHandler(DockItemEndFloatDraggingEvent, value); }
		}
		internal event EventHandler<DockItemFloatDraggingEventArgs> DockItemFloatDragging {
			add { AddHandler(DockItemFloatDraggingEvent, value); }
			remove { RemoveHandler(DockItemFloatDraggingEvent, value); }
		}
		internal event EventHandler<DockItemContextMenuOpenedEventArgs> DockItemContextMenuOpened {
			add { AddHandler(DockItemContextMenuOpenedEvent, value); }
			remove { RemoveHandler(DockItemContextMenuOpenedEvent, value); }
		}
		public event EventHandler<DockItemContextMenuOpeningEventArgs> DockItemContextMenuOpening {
			add { AddHandler(DockItemContextMenuOpeningEvent, value); }
			remove { RemoveHandler(DockItemContextMenuOpeningEvent, value); }
		}
		public event EventHandler<DockItemEventArgs> RegisterDockItem {
			add { AddHandler(RegisterDockItemEvent, value); }
			remove { RemoveHandler(RegisterDockItemEvent, value); }
		}

		/// <summary>
		/// Marked as content, so a group written as the child of DockManager in markup becomes
		/// Root.
		/// </summary>
		[Content]
		public DockGroup Root {
			get { return GetValue(RootProperty); }
			set { SetValue(RootProperty, value); }
		}
		public AutoHideMode AutoHideMode {
			get { return GetValue(AutoHideModeProperty); }
			set { SetValue(AutoHideModeProperty, value); }
		}
		public bool AutoHideOnlyActivePane {
			get { return GetValue(AutoHideOnlyActivePaneProperty); }
			set { SetValue(AutoHideOnlyActivePaneProperty, value); }
		}
		public bool CloseOnlyActivePane {
			get { return GetValue(CloseOnlyActivePaneProperty); }
			set { SetValue(CloseOnlyActivePaneProperty, value); }
		}
		public bool ShowAutoHideExpandButton {
			get { return GetValue(ShowAutoHideExpandButtonProperty); }
			set { SetValue(ShowAutoHideExpandButtonProperty, value); }
		}
		public DockItemBase ActiveDockItem {
			get { return activeDockItem; }
			private set { SetAndRaise(ActiveDockItemProperty, ref activeDockItem, value); }
		}
		public IList ItemsSource {
			get { return GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}
		public IDockManagerItemAdapter ItemAdapter {
			get { return GetValue(ItemAdapterProperty); }
			set { SetValue(ItemAdapterProperty, value); }
		}
		public IDataTemplate ItemTemplate {
			get { return GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}
		public IDataTemplate ItemContentTemplate {
			get { return GetValue(ItemContentTemplateProperty); }
			set { SetValue(ItemContentTemplateProperty, value); }
		}
		public bool OwnsFloatingDockPanes {
			get { return GetValue(OwnsFloatingDockPanesProperty); }
			set { SetValue(OwnsFloatingDockPanesProperty, value); }
		}
		public bool OwnsFloatingDocuments {
			get { return GetValue(OwnsFloatingDocumentsProperty); }
			set { SetValue(OwnsFloatingDocumentsProperty, value); }
		}
		public bool AllowFreeDocumentLayout {
			get { return GetValue(AllowFreeDocumentLayoutProperty); }
			set { SetValue(AllowFreeDocumentLayoutProperty, value); }
		}
		public bool AllowDocumentSwitcher {
			get { return GetValue(AllowDocumentSwitcherProperty); }
			set { SetValue(AllowDocumentSwitcherProperty, value); }
		}
		/// <summary>
		/// Exposed as ObservableCollection, but the instances are the manager-aware collections
		/// built in the constructor.
		/// </summary>
		public ObservableCollection<FloatGroup> FloatGroups {
			get { return floatGroups; }
		}
		public ObservableCollection<AutoHideGroup> AutoHideGroups {
			get { return autoHideGroups; }
		}
		public ObservableCollection<DockPane> ClosedPanes {
			get { return closedPanes; }
		}
		public DockManagerCommands Commands {
			get { return CommandService.Commands; }
		}
		internal DockController DockController {
			// Created on first use through the virtual CreateDockController, so a subclass can
			// supply its own controller; the same instance is reused afterwards.
			get { return dockController ?? (dockController = CreateDockController()); }
		}
		internal DockManagerDragService DragService { get; }
		internal DockManagerInteractionService InteractionService { get; }
		internal DockManagerCommandService CommandService { get; }
		internal DockManagerPointerEventHandler PointerEventHandler { get; }
		internal DockManagerInputProcessScheduler InputProcessScheduler { get; }
		internal IEnumerable<IDragLayer> Layers {
			get { return layers; }
		}
		internal bool UseNativeDragging {
			// Combines the platform check with the stored flag; outside Windows the getter is
			// always false.
			get { return OperatingSystem.IsWindows() && useNativeDragging; }
			set { useNativeDragging = value; }
		}
		internal Dictionary<Dock, (AutoHideTray, AutoHidePane)> AutoHideElements {
			get { return autoHideElements; }
		}
		internal bool ShowFloatWindowsInTaskbar {
			get { return GetValue(ShowFloatWindowsInTaskbarProperty); }
			set { SetValue(ShowFloatWindowsInTaskbarProperty, value); }
		}
		internal bool IsDocumentSwitcherVisible {
			// True only while a switcher window exists and is visible.
			get { return switcherWindow != null && switcherWindow.IsVisible; }
		}

		public static DockManager GetDockManager(AvaloniaObject aObject) {
			return aObject.GetValue(DockManagerProperty);
		}
		public static void SetDockManager(AvaloniaObject aObject, DockManager value) {
			aObject.SetValue(DockManagerProperty, value);
		}
		public static DockItemBase GetDockItem(AvaloniaObject aObject) {
			return aObject.GetValue(DockItemProperty);
		}
		public static void SetDockItem(AvaloniaObject aObject, DockItemBase value) {
			aObject.SetValue(DockItemProperty, value);
		}

		/// <summary>
		/// These public operations forward to DockController and return its result unchanged.
		/// </summary>
		public bool Float(DockItemBase item) {
			return DockController.Float(item);
		}
		public bool AutoHide(DockItemBase item) {
			return DockController.Hide(item);
		}
		public bool Dock(DockItemBase item) {
			return DockController.Dock(item);
		}
		public bool Dock(DockItemBase item, DockItemBase target, DockType dockType) {
			return DockController.Dock(item, target, dockType);
		}
		public bool Close(DockItemBase item) {
			return DockController.Close(item);
		}
		public bool Restore(DockItemBase item) {
			return DockController.Restore(item);
		}
		public bool Remove(DockItemBase item) {
			return DockController.Remove(item);
		}
		protected internal bool DockAsDocumentHost(DockItemBase item, DockItemBase target, DockType dockType) {
			return DockController.DockAsDocumentHost(item, target, dockType);
		}
		/// <summary>
		/// Factory for the controller; the DockController property calls it once and caches the
		/// result.
		/// </summary>
		protected internal virtual DockController CreateDockController() {
			return new DockController(this);
		}
		public bool ExpandAutoHidePanel(DockPane item) {
			return DockController.ExpandAutoHidePanel(item);
		}
		public bool CollapseAutoHidePanel(DockPane item) {
			return DockController.CollapseAutoHidePanel(item);
		}
		internal void CollapseOtherAutoHidePanels(DockItemBase item) {
			DockController.CollapseOtherAutoHidePanels(item);
		}
		internal void CollapseAutoHidePanel() {
			DockController.CollapseAutoHidePanel();
		}
		internal void FloatAll(DockGroup documentHost) {
			DockController.FloatAll(documentHost);
		}

		/// <summary>
		/// Returns null when CreateLayer has no layer for the control's type; otherwise the
		/// returned disposable removes the layer again. For example, an AutoHideTray yields an
		/// AutoHideDragLayer.
		/// </summary>
		internal IDisposable RegisterLayer(Control owner) {
			IDragLayer layer = CreateLayer(owner);
			if(layer == null)
				return null;
			layers.Add(layer);
			return new Unsubscriber(() => layers.Remove(layer));
		}
		internal void DetachFromLogicalTree(DockItemBase item) {
			logicalChildrenHelper.Remove(item);
		}
		internal void AttachToLogicalTree(DockItemBase item) {
			logicalChildrenHelper.Add(item);
		}
		/// <summary>
		/// With lockLogicalTree true, removed dock items also stay logical children until the
		/// update ends, when OnEndUpdate unlocks the helper. The returned disposable comes from the
		/// update locker, so a using block brackets the batch.
		/// </summary>
		internal IDisposable BeginUpdate(bool lockLogicalTree = true) {
			if(lockLogicalTree)
				logicalChildrenHelper.LockOnce();
			return updateLocker.Lock();
		}
		internal void EndUpdate() {
			updateLocker.Unlock();
		}
		internal DockGroup EnsureDockRoot() {
			// Creates an empty root group on demand; assigning Root triggers OnRootChanged, which
			// registers its drag layer and links it to this manager.
			return Root ?? (Root = new DockGroup());
		}

		/// <summary>
		/// Returns false when any handler set Cancel, letting callers abort the operation before it
		/// changes the layout.
		/// </summary>
		internal bool RaiseDockOperationStarting(DockOperation dockOperation, DockItemBase item) {
			var args = new DockOperationStartingEventArgs(dockOperation, item) { RoutedEvent = DockOperationStartingEvent };
			RaiseEvent(args);
			return !args.Cancel;
		}
		internal void RaiseDockOperationCompleted(DockOperation dockOperation, DockItemBase item) {
			RaiseEvent(new DockOperationCompletedEventArgs(dockOperation, item) { RoutedEvent = DockOperationCompletedEvent });
		}
		internal void RaiseStartFloatDragging(DockItemBase dragItem) {
			RaiseEvent(new DockItemStartFloatDraggingEventArgs(dragItem) { RoutedEvent = DockItemStartFloatDraggingEvent });
		}
		internal void RaiseEndFloatDragging(DockItemBase dragItem) {
			RaiseEvent(new DockItemEndFloatDraggingEventArgs(dragItem) { RoutedEvent = DockItemEndFloatDraggingEvent });
		}
		internal void RaiseFloatDragging(DockItemBase dragItem, DockItemBase targetItem) {
			RaiseEvent(new DockItemFloatDraggingEventArgs(dragItem) { TargetItem = targetItem, RoutedEvent = DockItemFloatDraggingEvent });
		}
		internal void RaiseContextMenuOpened(DockItemBase item, PopupMenu popupMenu) {
			RaiseEvent(new DockItemContextMenuOpenedEventArgs(item, popupMenu) { RoutedEvent = DockItemContextMenuOpenedEvent });
		}
		/// <summary>
		/// Same cancel contract as RaiseDockOperationStarting: false means a handler asked to
		/// suppress the menu.
		/// </summary>
		internal bool RaiseContextMenuOpening(DockItemBase item, PopupMenu popupMenu) {
			var args = new DockItemContextMenuOpeningEventArgs(item, popupMenu) { RoutedEvent = DockItemContextMenuOpeningEvent };
			RaiseEvent(args);
			return !args.Cancel;
		}

		/// <summary>
		/// Items hidden anywhere up their hierarchy are ignored. While the update locker is
		/// engaged, only the latest request is kept and the previous pending item has IsActive
		/// cleared. Otherwise the item is brought forward first: other auto-hide panels collapse,
		/// its tab is selected, and an auto-hidden pane expands unless an interaction event is in
		/// progress.
		/// </summary>
		internal void Activate(DockItemBase item) {
			void SelectInParentGroup() {
				CollapseOtherAutoHidePanels(item);
				if(item.DockParent is TabbedGroup tabbedGroup)
					tabbedGroup.Select(item);
				if(DockItemExtensions.IsAutoHidden(item) && !InteractionService.IsInEvent && item is DockPane pane)
					ExpandAutoHidePanel(pane);
			}
			if(!DockItemExtensions.IsVisibleInHierarchy(item))
				return;
			if((bool)updateLocker) {
				if(pendingActiveDockItem != null)
					pendingActiveDockItem.SetIsActive(false);
				pendingActiveDockItem = item;
				return;
			}
			SelectInParentGroup();
			ActiveDockItem = item;
		}
		internal void Deactivate(DockItemBase item) {
			// During an update the active item is left for OnEndUpdate to settle; a request for an
			// item that is not active does nothing.
			if((bool)updateLocker || item != ActiveDockItem)
				return;
			ActiveDockItem = null;
		}
		/// <summary>
		/// Picks a successor once the active item has gone. When closing, gone means detached; when
		/// hiding, it means no longer visible. The search order is the selected tab of the former
		/// TabbedGroup if that group is still attached and visible, then for documents the most
		/// recently activated other attached document, then the most recently activated attached
		/// pane that is not auto-hidden. For example, closing the active document in a tab group
		/// whose other tab is selected activates that tab.
		/// </summary>
		internal void CheckActiveItemOnCloseOrHide(DockItemBase activeItem, DockGroup activeItemParent, bool isClosing = true) {
			if(activeItem == null)
				return;
			bool isGone = isClosing ? !DockItemExtensions.IsAttached(activeItem) : !DockItemExtensions.IsVisibleInHierarchy(activeItem);
			if(!isGone)
				return;
			DockItemBase newActiveItem = null;
			if(activeItemParent is TabbedGroup tabbedGroup && DockItemExtensions.IsAttached(tabbedGroup) && DockItemExtensions.IsVisibleInHierarchy(tabbedGroup))
				newActiveItem = tabbedGroup.SelectedTabItem;
			if(newActiveItem == null && activeItem is DocumentPane) {
				// MaxBy yields null when no candidate remains, which lets the next fallback run.
				newActiveItem = DockManagerExtensions.EnumerateVisibleItems<DocumentPane>(this)
					.Where(x => DockItemExtensions.IsAttached(x) && x != activeItem)
					.MaxBy(x => x.LastActivationDateTime);
			}
			if(newActiveItem == null) {
				newActiveItem = DockManagerExtensions.EnumerateVisibleItems<DockPane>(this)
					.Where(x => DockItemExtensions.IsAttached(x) && !DockItemExtensions.IsAutoHidden(x) && x != activeItem)
					.MaxBy(x => x.LastActivationDateTime);
			}
			ChangeActiveItem(activeItem, newActiveItem);
		}
		/// <summary>
		/// Deactivates only when no replacement exists; a successor is handed to Activate, which
		/// replaces the active item itself.
		/// </summary>
		private void ChangeActiveItem(DockItemBase activeItem, DockItemBase newActiveItem) {
			if(newActiveItem == null && activeItem != null)
				Deactivate(activeItem);
			if(newActiveItem != null)
				Activate(newActiveItem);
		}
		/// <summary>
		/// Each layer recomputes its z-index, for example after float windows change order.
		/// </summary>
		internal void UpdateDragLayerOrder() {
			foreach(IDragLayer layer in Layers)
				layer.InvalidateZIndex();
		}

		internal void ShowDocumentSwitcher(KeyEventArgs args = null) {
			// Only one switcher at a time; repeated Ctrl+Tab presses while it is open are left to
			// the switcher window.
			if(switcherWindow != null)
				return;
			switcherWindow = DocumentSwitcherWindow.ShowDocumentSwitcherWindow(this, args);
		}
		internal void HideDocumentSwitcher() {
			if(switcherWindow == null)
				return;
			switcherWindow.Close();
			switcherWindow = null;
		}

		/// <summary>
		/// Key handlers are added with tunnel routing on the top-level window, so Ctrl+Tab reaches
		/// the manager before a focused child can handle it.
		/// </summary>
		protected override void OnLoaded(RoutedEventArgs e) {
			base.OnLoaded(e);
			ownerWindow = TopLevel.GetTopLevel(this) as Window;
			if(ownerWindow != null) {
				ownerWindow.AddHandler(KeyDownEvent, OnOwnerWindowKeyDown, RoutingStrategies.Tunnel);
				ownerWindow.AddHandler(KeyUpEvent, OnOwnerWindowKeyUp, RoutingStrategies.Tunnel);
			}
		}
		private void OnOwnerWindowKeyDown(object sender, KeyEventArgs e) {
			// With nested managers, an ancestor manager that can take input and has switcher items
			// takes precedence; this one acts only when none does.
			bool CanProcessKeyAndShowDocumentSwitcher() {
				return this.GetVisualAncestors().OfType<DockManager>().FirstOrDefault(x => CanHandleInput(x) && HasSwitcherItems(x)) == null
					&& CanHandleInput(this) && HasSwitcherItems(this);
			}
			if(e.Handled)
				return;
			// Ctrl+Tab opens the switcher and marks the key handled so it does not move focus as
			// well.
			if(e.Key == Key.Tab && e.KeyModifiers.HasFlag(KeyModifiers.Control) && CanProcessKeyAndShowDocumentSwitcher()) {
				ShowDocumentSwitcher(e);
				e.Handled = true;
			}
		}
		private void OnOwnerWindowKeyUp(object sender, KeyEventArgs e) {
			// Closes the switcher when Control is no longer held; the explicit LeftCtrl check also
			// covers the release of that key itself.
			if(!e.KeyModifiers.HasFlag(KeyModifiers.Control) || e.Key == Key.LeftCtrl)
				HideDocumentSwitcher();
		}
		/// <summary>
		/// Removes the window handlers added in OnLoaded and closes any open switcher, so an
		/// unloaded manager leaves no window behind.
		/// </summary>
		protected override void OnUnloaded(RoutedEventArgs e) {
			base.OnUnloaded(e);
			if(ownerWindow != null) {
				ownerWindow.RemoveHandler(KeyDownEvent, OnOwnerWindowKeyDown);
				ownerWindow.RemoveHandler(KeyUpEvent, OnOwnerWindowKeyUp);
			}
			HideDocumentSwitcher();
		}
		/// <summary>
		/// Ensures a root group exists as soon as the control is in the visual tree, even if none
		/// was declared.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			EnsureDockRoot();
		}
		/// <summary>
		/// Until this runs, ItemsGenerator only stores ItemsSource; Initialize then builds
		/// containers for the whole source in one update.
		/// </summary>
		protected override void OnInitialized() {
			base.OnInitialized();
			autoHideGroups.OnInitialize();
			itemsGenerator.Initialize();
		}
		/// <summary>
		/// The template may have changed, so the side map is rebuilt from scratch for all four
		/// sides.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			autoHideElements.Clear();
			SetAutoHideElements(e.NameScope, global::Avalonia.Controls.Dock.Bottom);
			SetAutoHideElements(e.NameScope, global::Avalonia.Controls.Dock.Left);
			SetAutoHideElements(e.NameScope, global::Avalonia.Controls.Dock.Right);
			SetAutoHideElements(e.NameScope, global::Avalonia.Controls.Dock.Top);
		}
		/// <summary>
		/// Dock items entering the logical tree are registered with the command service and
		/// announced through RegisterDockItem; leaving items are unregistered. Reset throws because
		/// registration needs the individual items, which a Reset does not carry.
		/// </summary>
		protected override void LogicalChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			void UnregisterItems(IList items) {
				foreach(object item in items) {
					if(item is DockItemBase dockItem)
						CommandService.UnregisterItem(dockItem);
				}
			}
			void RegisterItems(IList items) {
				foreach(object item in items) {
					if(item is DockItemBase dockItem) {
						CommandService.RegisterItem(dockItem);
						RaiseEvent(new DockItemEventArgs(dockItem) { RoutedEvent = RegisterDockItemEvent });
					}
				}
			}
			base.LogicalChildrenCollectionChanged(sender, e);
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
					RegisterItems(e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
					UnregisterItems(e.OldItems);
					break;
				case NotifyCollectionChangedAction.Replace:
					UnregisterItems(e.OldItems);
					RegisterItems(e.NewItems);
					break;
				case NotifyCollectionChangedAction.Reset:
					throw new NotSupportedException("Reset should not be signaled on LogicalChildren collection");
			}
		}
		/// <summary>
		/// Looks up parts named by side, for example PART_TrayLeft and PART_PaneLeft, links them to
		/// each other when present, and records the pair even if one half is missing.
		/// </summary>
		private void SetAutoHideElements(INameScope nameScope, Dock dock) {
			AutoHideTray tray = nameScope.Find<AutoHideTray>($"PART_Tray{dock}");
			AutoHidePane pane = nameScope.Find<AutoHidePane>($"PART_Pane{dock}");
			if(tray != null)
				tray.Pane = pane;
			if(pane != null)
				pane.Tray = tray;
			autoHideElements[dock] = (tray, pane);
		}
		/// <summary>
		/// The old root loses its manager, root flag and accessor; the new root gets a drag layer,
		/// this manager, the root flag and an accessor whose Remove clears Root.
		/// </summary>
		private void OnRootChanged(AvaloniaPropertyChangedEventArgs e) {
			rootLayerDisposable?.Dispose();
			if(e.OldValue is DockGroup oldRoot) {
				SetDockManager(oldRoot, null);
				oldRoot.IsRootGroup = false;
				oldRoot.ParentCollectionAccessor = null;
			}
			if(e.NewValue is DockGroup newRoot) {
				rootLayerDisposable = RegisterLayer(newRoot);
				SetDockManager(newRoot, this);
				newRoot.IsRootGroup = true;
				newRoot.ParentCollectionAccessor = new RootCollectionAccessor(this);
			}
		}
		/// <summary>
		/// IsActive on panes follows the property. If an operation is still waiting to be reported,
		/// only its NewItem is updated, so A to B to C reports once as A to C. Inside a pointer
		/// event the report is posted at Send priority and runs after the handler returns.
		/// </summary>
		private void OnActiveDockItemChanged(DockItemBase oldItem, DockItemBase newItem) {
			if(oldItem is DockPane oldPane)
				oldPane.IsActive = false;
			if(newItem is DockPane newPane)
				newPane.IsActive = true;
			if(activateItemOperation != null) {
				activateItemOperation = activateItemOperation with { NewItem = newItem };
				return;
			}
			activateItemOperation = new ActivateItemOperation(oldItem, newItem);
			if(PointerEventHandler.IsInEvent) {
				Dispatcher.UIThread.Post(RaiseDockItemActivated, DispatcherPriority.Send);
				return;
			}
			RaiseDockItemActivated();
		}
		/// <summary>
		/// Skips the event when the changes cancelled out; for example A to B then back to A before
		/// the posted call runs leaves OldItem and NewItem both A.
		/// </summary>
		private void RaiseDockItemActivated() {
			if(activateItemOperation == null)
				return;
			if(activateItemOperation.OldItem == activateItemOperation.NewItem) {
				activateItemOperation = null;
				return;
			}
			DockItemActivated?.Invoke(this, new DockItemActivatedEventArgs(activateItemOperation.OldItem, activateItemOperation.NewItem));
			activateItemOperation = null;
		}
		private void OnItemsSourceChanged(IList oldValue, IList newValue) {
			itemsGenerator.SetItemsSource(oldValue, newValue);
		}
		/// <summary>
		/// Every pane refreshes its commands, since which panes offer auto-hide depends on this
		/// setting.
		/// </summary>
		private void OnAutoHideOnlyActivePaneChanged() {
			foreach(DockPane pane in DockManagerExtensions.GetItems(this).OfType<DockPane>())
				pane.UpdateCommands();
		}
		/// <summary>
		/// Cases are tested top to bottom, so a FloatGroup gets a FloatDragLayer even if it would
		/// also match the DockGroup case; other control types get no layer.
		/// </summary>
		private static IDragLayer CreateLayer(Control control) {
			switch(control) {
				case FloatGroup:
					return new FloatDragLayer(control);
				case DockGroup:
					return new DragLayer(control);
				case AutoHideTray tray:
					return new AutoHideDragLayer(tray);
				default:
					return null;
			}
		}
		/// <summary>
		/// Unlocking the helper first purges logical children removed during the update. The active
		/// item counts as lost if it is no longer among the manager's items or is detached; the
		/// pending item is used only if it is still present and attached. ChangeActiveItem then
		/// either activates the pending item or deactivates the lost one, and the pending slot is
		/// cleared.
		/// </summary>
		private void OnEndUpdate() {
			logicalChildrenHelper.Unlock();
			DockItemBase lostActiveItem = ActiveDockItem != null && (!DockManagerExtensions.GetItems(this).Contains(ActiveDockItem) || !DockItemExtensions.IsAttached(ActiveDockItem))
				? ActiveDockItem : null;
			DockItemBase pendingItem = pendingActiveDockItem != null && DockManagerExtensions.GetItems(this).Contains(pendingActiveDockItem) && DockItemExtensions.IsAttached(pendingActiveDockItem)
				? pendingActiveDockItem : null;
			ChangeActiveItem(lostActiveItem, pendingItem);
			pendingActiveDockItem = null;
		}

		/// <summary>
		/// Read by the serializer as a content property; non-null only during a save or restore
		/// pass.
		/// </summary>
		public object SerializationInfo {
			get { return serializationInfo; }
		}
		public void SaveLayout(Stream stream) {
			SaveLayout(stream, SerializationSettings.Default);
		}
		public void SaveLayout(Stream stream, SerializationSettings settings) {
			SerializationManager.Serialize(this, stream, "DockManager", settings);
		}
		public void RestoreLayout(Stream stream) {
			RestoreLayout(stream, SerializationSettings.Default);
		}
		public void RestoreLayout(Stream stream, SerializationSettings settings) {
			SerializationManager.Deserialize(this, stream, settings);
		}
		/// <summary>
		/// Matches on SerializableName, the name stamped at save time, not on Name.
		/// </summary>
		internal DockItemBase FindCollectionItem(string itemName) {
			return DockManagerExtensions.FindItem(this, x => x.SerializableName == itemName);
		}
		/// <summary>
		/// Maps a saved type name to a new empty item; unknown names return null. It is virtual so
		/// derived managers can add their own item types.
		/// </summary>
		protected internal virtual DockItemBase CreateCollectionItem(string typeName) {
			switch(typeName) {
				case "DockGroup":
					return new DockGroup();
				case "TabbedGroup":
					return new TabbedGroup();
				case "DockPane":
					return new DockPane();
				case "DocumentGroup":
					return new DocumentGroup();
				case "DocumentPane":
					return new DocumentPane();
				case "FloatGroup":
					return new FloatGroup();
				case "AutoHideGroup":
					return new AutoHideGroup();
				default:
					return null;
			}
		}
		/// <summary>
		/// Handles only the event raised for this manager itself, not copies bubbling up from child
		/// items.
		/// </summary>
		private void OnSerializeProperties(object sender, SerializePropertiesEventArgs e) {
			if(e.OriginalSource == this)
				e.AddSerializableProperty("SerializationInfo", SerializationVisibility.Content);
		}
		private void OnEndSerializing(object sender, RoutedEventArgs e) {
			serializationInfo?.Clear();
			serializationInfo = null;
		}
		/// <summary>
		/// The first pass gives every item a SerializableName, its Name or a generated Item_ plus a
		/// GUID with hyphens replaced by underscores, and records its parent name or a sentinel.
		/// The second pass reads dock history, whose entries refer to those names, so it must run
		/// after every name is set. Screen bounds are saved so CheckFloatGroups can validate float
		/// positions on restore.
		/// </summary>
		private void OnStartSerializing(object sender, RoutedEventArgs e) {
			Window window = TopLevel.GetTopLevel(this) as Window;
			IEnumerable<PixelRect> screens = window != null ? window.Screens.All.Select(x => x.Bounds) : Enumerable.Empty<PixelRect>();
			var dockInfos = new List<DockInfoSerializationInfo>();
			DockItemBase[] items = DockManagerExtensions.GetItems(this);
			foreach(DockItemBase item in items) {
				item.SerializableName = !string.IsNullOrEmpty(item.Name)
					? item.Name
					: "Item_" + Guid.NewGuid().ToString().Replace("-", "_");
				string parentName;
				// Manager-level slots are checked before the parent group: float groups, auto-hide
				// groups, closed panes, then the root group itself.
				switch(item) {
					case FloatGroup:
						parentName = FloatGroupsCollection;
						break;
					case AutoHideGroup:
						parentName = DockManager.AutoHideGroupCollection;
						break;
					case DockPane pane when ClosedPanes.Contains(pane):
						parentName = ClosedPanesCollection;
						break;
					case DockGroup group when Root == group:
						parentName = RootCollection;
						break;
					default:
						parentName = item.DockParent?.SerializableName;
						break;
				}
				item.SerializableParentName = parentName;
			}
			foreach(DockItemBase item in items) {
				if(item.DockHistory.Any()) {
					dockInfos.AddRange(item.DockHistory.Select(x => new DockInfoSerializationInfo {
						ParentName = x.Parent?.SerializableName,
						OwnerName = x.Owner?.SerializableName,
						Index = x.GetIndex(),
						State = x.State
					}));
				}
			}
			serializationInfo = new DockManagerSerializationInfo(this, items, screens, dockInfos);
		}
		/// <summary>
		/// Rebuilds the layout from what was read, then drops the temporary info.
		/// </summary>
		private void OnEndDeserializing(object sender, EndSerializationEventArgs e) {
			DeserializeCore();
			serializationInfo?.Clear();
			serializationInfo = null;
		}
		/// <summary>
		/// Empties Root and the three manager collections, and removes every active dock-info entry
		/// from each group. Groups are emptied too, unless old items are to be kept.
		/// </summary>
		private static void ClearLayout(DockManager dockManager, IList<DockItemBase> items, bool keepOldItems) {
			dockManager.Root = null;
			dockManager.FloatGroups.Clear();
			dockManager.AutoHideGroups.Clear();
			dockManager.ClosedPanes.Clear();
			foreach(DockGroup group in items.OfType<DockGroup>()) {
				group.ItemDockInfo.Where(x => x.IsActive).ToList().ForEach(x => group.ItemDockInfo.RemoveItem(x.Owner));
				if(!keepOldItems)
					group.Clear();
			}
		}
		/// <summary>
		/// Does nothing if no items were read. The whole rebuild runs in one update, so activation
		/// and logical-child removals settle only once the new tree is complete. Relations must
		/// exist before dock history is replayed, and selected tabs are set last, when their tabs
		/// are present.
		/// </summary>
		private void DeserializeCore() {
			if(serializationInfo?.Items == null)
				return;
			using(BeginUpdate(true)) {
				CollapseAutoHidePanel();
				List<DockItemBase> oldItems = DockManagerExtensions.GetItems(this).ToList();
				bool keepOldItems = DockManagerSerializer.GetRestoreBehavior(this) == DockManagerRestoreBehavior.KeepOldItems;
				ClearLayout(this, oldItems, keepOldItems);
				List<DockItemBase> restoredItems = serializationInfo.Items;
				CheckFloatGroups(this, serializationInfo);
				RestoreItemRelations(this, serializationInfo);
				if(keepOldItems) {
					// Old items absent from the saved layout return to the manager's collections,
					// or are moved to the end of their current parent by removing and re-adding
					// them.
					foreach(DockItemBase item in oldItems.Except(restoredItems)) {
						if(item is FloatGroup floatGroup) {
							FloatGroups.Add(floatGroup);
							continue;
						}
						if(item is AutoHideGroup autoHideGroup) {
							AutoHideGroups.Add(autoHideGroup);
							continue;
						}
						DockGroup parent = item.DockParent;
						parent?.Remove(item);
						parent?.Add(item);
					}
				}
				RestoreDockHistory(serializationInfo);
				RestoreSelectedTabItems(serializationInfo);
			}
		}
		/// <summary>
		/// Applies the saved tab selection now that each tab group holds its restored children.
		/// </summary>
		private static void RestoreSelectedTabItems(DockManagerSerializationInfo serializationInfo) {
			foreach(TabbedGroup group in serializationInfo.Items.OfType<TabbedGroup>())
				group.SelectedIndex = group.SerializableSelectedIndex;
		}
		/// <summary>
		/// Skips the check when no screens were saved or there is no window. A float group saved
		/// with a screen whose location is outside every current screen, for example on a monitor
		/// since disconnected, is moved to the manager's top-left corner in screen coordinates.
		/// </summary>
		private static void CheckFloatGroups(DockManager dockManager, DockManagerSerializationInfo serializationInfo) {
			Window window = TopLevel.GetTopLevel(dockManager) as Window;
			if(!serializationInfo.Screens.Any() || window == null)
				return;
			foreach(FloatGroup floatGroup in serializationInfo.Items.OfType<FloatGroup>()) {
				if(floatGroup.Screen == default(PixelRect))
					continue;
				if(!window.Screens.All.Any(x => x.Bounds.Contains(floatGroup.FloatLocation)))
					floatGroup.FloatLocation = dockManager.PointToScreen(default(Point));
			}
		}
		/// <summary>
		/// Entries are replayed in ascending Index order so each insert lands at its saved
		/// position. Entries whose parent group or owner was not restored are skipped.
		/// </summary>
		private static void RestoreDockHistory(DockManagerSerializationInfo serializationInfo) {
			List<DockItemBase> items = serializationInfo.Items;
			foreach(DockInfoSerializationInfo entry in serializationInfo.DockInfos.OrderBy(x => x.Index)) {
				DockGroup parent = items.OfType<DockGroup>().FirstOrDefault(x => x.SerializableName == entry.ParentName);
				if(parent == null)
					continue;
				DockItemBase owner = items.FirstOrDefault(x => x.SerializableName == entry.OwnerName);
				if(owner == null)
					continue;
				var dockInfo = new DockInfo { State = entry.State, Owner = owner, Parent = parent };
				parent.ItemDockInfo.Insert(entry.Index, dockInfo);
				owner.AddToHistory(dockInfo);
			}
		}
		/// <summary>
		/// Sorts each restored item into the root, the manager collections or its named parent
		/// group, detaching it from any current parent first. A sentinel applies only when the
		/// item's type matches it. If no root was saved, an empty DockGroup becomes Root, and the
		/// collections are filled after Root is set.
		/// </summary>
		private static void RestoreItemRelations(DockManager dockManager, DockManagerSerializationInfo serializationInfo) {
			DockGroup root = null;
			var floatGroups = new List<FloatGroup>();
			var autoHideGroups = new List<AutoHideGroup>();
			var closedPanes = new List<DockPane>();
			foreach(DockItemBase item in serializationInfo.Items) {
				string parentName = item.SerializableParentName;
				if(parentName == RootCollection && item is DockGroup rootGroup) {
					rootGroup.DockParent?.Remove(rootGroup);
					root = rootGroup;
					continue;
				}
				if(parentName == DockManager.AutoHideGroupCollection && item is AutoHideGroup autoHideGroup) {
					autoHideGroups.Add(autoHideGroup);
					continue;
				}
				if(parentName == FloatGroupsCollection && item is FloatGroup floatGroup) {
					floatGroups.Add(floatGroup);
					continue;
				}
				if(parentName == ClosedPanesCollection && item is DockPane closedPane) {
					closedPanes.Add(closedPane);
					continue;
				}
				// An item with no saved parent name is left where it is.
				if(!string.IsNullOrEmpty(parentName)) {
					DockGroup parent = serializationInfo.Items.OfType<DockGroup>().FirstOrDefault(x => x.SerializableName == parentName);
					item.DockParent?.Remove(item);
					parent?.Items.Add(item);
				}
			}
			dockManager.Root = root ?? new DockGroup();
			floatGroups.ForEach(dockManager.FloatGroups.Add);
			autoHideGroups.ForEach(dockManager.AutoHideGroups.Add);
			closedPanes.ForEach(dockManager.ClosedPanes.Add);
		}
		/// <summary>
		/// Items that never had a SerializableName fall back to their Name, so saved entries can
		/// find existing items through FindCollectionItem.
		/// </summary>
		private void OnStartDeserializing(object sender, RoutedEventArgs e) {
			foreach(DockItemBase item in DockManagerExtensions.GetItems(this)) {
				if(string.IsNullOrEmpty(item.SerializableName))
					item.SerializableName = item.Name;
			}
			serializationInfo = new DockManagerSerializationInfo(this);
		}

		internal static bool HasSwitcherItems(DockManager dockManager) {
			// Requires the switcher to be allowed and at least one visible pane that opts into it.
			if(dockManager.AllowDocumentSwitcher)
				return DockManagerExtensions.EnumerateVisibleItems<DockPane>(dockManager).Any(x => x.ShowInDocumentSwitcher);
			return false;
		}
		internal static bool CanHandleInput(DockManager dockManager) {
			// A manager takes keyboard input only while effectively visible, loaded and not in the
			// middle of a pointer event.
			return dockManager.IsEffectivelyVisible && dockManager.IsLoaded && !dockManager.PointerEventHandler.IsInEvent;
		}

		/// <summary>
		/// While locked, removals are queued instead of applied, and re-adding a queued item
		/// cancels its removal. An item moved within one update therefore stays a logical child
		/// throughout and is not unregistered and registered again. The queue is flushed when the
		/// lock is released.
		/// </summary>
		private sealed class LogicalChildrenHelper : Locker {
			private readonly DockManager dockManager;
			private readonly List<ILogical> oldItems = new List<ILogical>();

			public LogicalChildrenHelper(DockManager dockManager) {
				this.dockManager = dockManager;
				Unlocked += OnUnlocked;
			}
			public void Add(DockItemBase child) {
				if(IsLocked && oldItems.Contains(child))
					oldItems.Remove(child);
				AddCore(child);
			}
			public void Remove(DockItemBase child) {
				if(IsLocked) {
					oldItems.Add(child);
					return;
				}
				dockManager.LogicalChildren.Remove(child);
			}
			private void OnUnlocked(object sender, EventArgs e) {
				dockManager.LogicalChildren.RemoveAll(oldItems);
				oldItems.Clear();
			}
			/// <summary>
			/// Clears any other logical parent before adding, since Avalonia refuses to give an
			/// element a second logical parent; the Contains check prevents duplicate entries.
			/// </summary>
			private void AddCore(ILogical child) {
				if(child.LogicalParent != dockManager)
					((ISetLogicalParent)child).SetParent(null);
				if(!dockManager.LogicalChildren.Contains(child))
					dockManager.LogicalChildren.Add(child);
			}
		}

		/// <summary>
		/// Lets code that removes an item from its parent collection treat the root like any other
		/// child: removing it clears Root.
		/// </summary>
		private sealed class RootCollectionAccessor : IItemCollectionAccessor {
			private readonly DockManager dockManager;

			public RootCollectionAccessor(DockManager dockManager) {
				this.dockManager = dockManager;
			}
			public void Remove(DockItemBase item) {
				dockManager.Root = null;
			}
		}

		/// <summary>
		/// A record, so OnActiveDockItemChanged can update NewItem with a with-expression.
		/// </summary>
		private record ActivateItemOperation(DockItemBase OldItem, DockItemBase NewItem);

		private sealed class DefaultItemAdapter : IDockManagerItemAdapter {
			public void Adapt(DockManager dockManager, DockItemBase dockItem, object item) {
				DockGroup root = dockManager.EnsureDockRoot();
				DockGroup target;
				if(dockItem is DocumentPane) {
					target = DockManagerExtensions.GetItems(dockManager).OfType<DocumentGroup>().FirstOrDefault(x => x.ActualIsVisible);
					if(target == null) {
						target = new DocumentGroup { IsAutoGenerated = true };
						root.Add(target);
					}
				}
				else {
					target = root;
				}
				target.Add(dockItem);
			}
		}

		/// <summary>
		/// Keeps a map from each source item to the container built for it. Each change in the
		/// source is applied inside its own update, so activation settles once per change.
		/// </summary>
		private sealed class ItemsGenerator {
			private readonly DockManager dockManager;
			private NotificationController notificationController;
			private IList itemsSource;
			private bool isInitialized;
			private readonly Dictionary<object, DockItemBase> itemToContainer = new Dictionary<object, DockItemBase>();

			public ItemsGenerator(DockManager dockManager) {
				this.dockManager = dockManager;
			}
			public void Initialize() {
				isInitialized = true;
				using(dockManager.BeginUpdate(true)) {
					OnItemsSourceReset();
				}
			}
			/// <summary>
			/// Drops the subscription to the previous source. Before initialization the new source
			/// is only stored; afterwards all containers are rebuilt.
			/// </summary>
			public void SetItemsSource(IList oldValue, IList newValue) {
				notificationController?.Dispose();
				notificationController = null;
				itemsSource = newValue;
				if(itemsSource != null)
					notificationController = NotificationController.Create(itemsSource, OnCollectionChanged, null);
				if(isInitialized) {
					using(dockManager.BeginUpdate(true)) {
						OnItemsSourceReset();
					}
				}
			}
			private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
				if(!isInitialized)
					return;
				using(dockManager.BeginUpdate(true)) {
					switch(e.Action) {
						case NotifyCollectionChangedAction.Add:
							OnItemAdded(e.NewItems);
							break;
						case NotifyCollectionChangedAction.Remove:
							OnItemRemoved(e.OldItems);
							break;
						case NotifyCollectionChangedAction.Replace:
							OnItemReplaced(e.OldItems, e.NewItems);
							break;
						case NotifyCollectionChangedAction.Reset:
							OnItemsSourceReset();
							break;
						// Move changes nothing: containers stay where the layout put them, so
						// source order does not drive layout order.
						case NotifyCollectionChangedAction.Move:
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}
			}
			private void OnItemAdded(IList newItems) {
				if(newItems == null)
					return;
				foreach(object item in newItems)
					AddItemCore(item);
			}
			private void OnItemRemoved(IList oldItems) {
				if(oldItems == null)
					return;
				foreach(object item in oldItems)
					RemoveItemCore(item);
			}
			/// <summary>
			/// Pairs old and new items by position up to the shorter list; for 3 old and 2 new
			/// items, only the first two pairs are replaced and the third old item stays.
			/// </summary>
			private void OnItemReplaced(IList oldItems, IList newItems) {
				if(oldItems == null || newItems == null)
					return;
				int count = Math.Min(oldItems.Count, newItems.Count);
				for(int i = 0; i < count; i++)
					ReplaceItemCore(oldItems[i], newItems[i]);
			}
			private void OnItemsSourceReset() {
				ClearItemsCore();
				if(itemsSource == null)
					return;
				foreach(object item in itemsSource)
					AddItemCore(item);
			}
			private void InsertItemCore(int index, DockGroup target, object item) {
				DockItemBase container = CreateContainer(item);
				target.Insert(index, container);
			}
			/// <summary>
			/// ItemAdapter decides where the container goes; the default adapter is used when none
			/// is set.
			/// </summary>
			private void AddItemCore(object item) {
				DockItemBase container = CreateContainer(item);
				(dockManager.ItemAdapter ?? dockManager.defaultItemAdapter).Adapt(dockManager, container, item);
			}
			private DockItemBase CreateContainer(object item) {
				DockItemBase container = CreateContainerCore(item);
				// Adding the same item twice overwrites its entry, so only the latest container
				// stays tracked for removal.
				itemToContainer[item] = container;
				return container;
			}
			/// <summary>
			/// Items without a tracked container are ignored. Generated panes, which are not their
			/// own item, also leave the logical tree and lose the DataContext, Content, template
			/// and Header taken from the item, so they no longer refer to it.
			/// </summary>
			private void RemoveItemCore(object item) {
				if(!itemToContainer.TryGetValue(item, out DockItemBase container))
					return;
				dockManager.Remove(container);
				itemToContainer.Remove(item);
				if(!container.ItemIsOwnContainer && container is DockPane pane) {
					dockManager.LogicalChildren.Remove(pane);
					pane.ClearValue(StyledElement.DataContextProperty);
					pane.ClearValue(DockPane.ContentProperty);
					pane.ClearValue(DockPane.ContentTemplateProperty);
					pane.ClearValue(DockPane.HeaderProperty);
				}
			}
			private void ClearItemsCore() {
				foreach(object item in itemToContainer.Keys.ToList())
					RemoveItemCore(item);
			}
			/// <summary>
			/// The new container takes the old container's index in the same parent, and the old
			/// one is removed afterwards. If the old item had no tracked container or parent, the
			/// adapter places the new one; a null new item just removes the old one.
			/// </summary>
			private void ReplaceItemCore(object oldItem, object newItem) {
				if(oldItem == null || ReferenceEquals(oldItem, newItem))
					return;
				if(newItem != null) {
					if(itemToContainer.TryGetValue(oldItem, out DockItemBase container) && container.DockParent is DockGroup parent)
						InsertItemCore(parent.Items.IndexOf(container), parent, newItem);
					else
						AddItemCore(newItem);
				}
				RemoveItemCore(oldItem);
			}
			/// <summary>
			/// Dock items act as their own containers. Other items use the ItemTemplate result if
			/// it is a dock item, else a new DockPane. Content, template and header are filled only
			/// where the template left them unset. A Visual is not also used as Header, since a
			/// visual can appear in only one place in the visual tree.
			/// </summary>
			private DockItemBase CreateContainerCore(object item) {
				if(item is DockItemBase dockItem) {
					dockItem.ItemIsOwnContainer = true;
					return dockItem;
				}
				DockItemBase container = dockManager.ItemTemplate?.Build(item) as DockItemBase;
				if(container == null)
					container = new DockPane();
				if(!(item is Control))
					container.DataContext = item;
				if(container is DockPane pane) {
					AvaloniaPropertyHelper.SetIfUnset<object>(pane, DockPane.ContentProperty, item);
					AvaloniaPropertyHelper.SetIfUnset<IDataTemplate>(pane, DockPane.ContentTemplateProperty, dockManager.ItemContentTemplate);
					if(!(item is Visual))
						AvaloniaPropertyHelper.SetIfUnset<object>(pane, DockPane.HeaderProperty, item);
				}
				return container;
			}
		}
	}
}
