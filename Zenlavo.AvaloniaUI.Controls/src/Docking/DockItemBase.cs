/*
 * DockItemBase is an abstract templated control for dock items and groups. It keeps a set of
 * read-only "actual" values: dock width and height, visibility, and min/max sizes. The static
 * constructor's class handlers recompute these whenever the styled or layout properties they come
 * from change. Changes to the actual min/max sizes are pushed to the DockParent so the enclosing
 * group can recompute its own. The item tracks its parent group and its dock manager, attaching
 * itself to the manager's logical tree when the DockManager attached property changes. For layout
 * persistence it handles routed serialization events: it snapshots its state into an
 * ItemSerializationInfo before writing, creates an empty one before reading, and applies and
 * clears that info when reading ends.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Serialization;

namespace Zenlavo.AvaloniaUI.Controls.Docking
{
    /// <summary>
    /// Provides a base class for all dock items and groups.
    /// </summary>
    public abstract class DockItemBase : TemplatedControl
    {
        /// <summary>
        /// Used as the actual dock width or height while the item is hidden, so a hidden item takes
        /// no space in its parent's layout.
        /// </summary>
        static readonly GridLength ZeroLength = new GridLength(0.0);

        /// <summary>
        /// Identifies the DockWidth dependency property.
        /// </summary>
        public static readonly StyledProperty<GridLength> DockWidthProperty =
            AvaloniaProperty.Register<DockItemBase, GridLength>("DockWidth", GridLength.Star);
        /// <summary>
        /// Identifies the DockHeight dependency property.
        /// </summary>
        public static readonly StyledProperty<GridLength> DockHeightProperty =
            AvaloniaProperty.Register<DockItemBase, GridLength>("DockHeight", GridLength.Star);

        /// <summary>
        /// Read-only outside the class. It equals DockWidth while IsVisible is true and ZeroLength
        /// otherwise, as computed by UpdateActualDockWidth.
        /// </summary>
        internal static readonly DirectProperty<DockItemBase, GridLength> ActualDockWidthProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, GridLength>(
                "ActualDockWidth",
                o => o.ActualDockWidth);

        internal static readonly DirectProperty<DockItemBase, GridLength> ActualDockHeightProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, GridLength>(
                "ActualDockHeight",
                o => o.ActualDockHeight);

        /// <summary>
        /// Holds IsVisible &amp;&amp; GetActualIsVisible(). A change re-styles the floating root
        /// group through OnActualIsVisibleChanged.
        /// </summary>
        internal static readonly DirectProperty<DockItemBase, bool> ActualIsVisibleProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, bool>("ActualIsVisible", o => o.ActualIsVisible);
        /// <summary>
        /// Unlike the other direct properties, this one is registered with a setter, so it can be
        /// set through the property system. Each change calls UpdateCommands.
        /// </summary>
        internal static readonly DirectProperty<DockItemBase, bool> IsFloatingRootItemProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, bool>("IsFloatingRootItem", x => x.IsFloatingRootItem, (x, v) => x.IsFloatingRootItem = v);

        /// <summary>
        /// The four actual size limits come from the virtual GetActual* methods, which default to
        /// the layout MinHeight, MaxHeight, MinWidth and MaxWidth. Each change is forwarded to
        /// DockParent.
        /// </summary>
        internal static readonly DirectProperty<DockItemBase, double> ActualMinHeightProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, double>("ActualMinHeight", x => x.ActualMinHeight);
        internal static readonly DirectProperty<DockItemBase, double> ActualMinWidthProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, double>("ActualMinWidth", x => x.ActualMinWidth);
        internal static readonly DirectProperty<DockItemBase, double> ActualMaxHeightProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, double>("ActualMaxHeight", x => x.ActualMaxHeight);
        internal static readonly DirectProperty<DockItemBase, double> ActualMaxWidthProperty =
            AvaloniaProperty.RegisterDirect<DockItemBase, double>("ActualMaxWidth", x => x.ActualMaxWidth);

        /// <summary>
        /// Class handlers registered here run for every DockItemBase instance. They are how the
        /// derived "actual" values stay in sync without per-instance subscriptions.
        /// </summary>
        static DockItemBase()
        {
            // The handler unpacks the old and new values of the DockManager property as
            // DockManager and passes them to the virtual OnDockManagerChanged overload.
            DockManager.DockManagerProperty.Changed.AddClassHandler<DockItemBase>((o, e) => o.OnDockManagerChanged(e));
            DockWidthProperty.Changed.AddClassHandler<DockItemBase>((o, _) => o.UpdateActualDockWidth());
            DockHeightProperty.Changed.AddClassHandler<DockItemBase>((o, _) => o.UpdateActualDockHeight());
            // A visibility change also recomputes the actual dock sizes, because hidden items
            // collapse to ZeroLength.
            Visual.IsVisibleProperty.Changed.AddClassHandler<DockItemBase>((o, _) => o.OnIsVisibleChanged());
            ActualIsVisibleProperty.Changed.AddClassHandler<DockItemBase>((o, _) => o.OnActualIsVisibleChanged());
            IsFloatingRootItemProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.UpdateCommands());
            Layoutable.MinHeightProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.UpdateActualMinHeight());
            Layoutable.MaxHeightProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.UpdateActualMaxHeight());
            Layoutable.MinWidthProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.UpdateActualMinWidth());
            Layoutable.MaxWidthProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.UpdateActualMaxWidth());

            // A changed limit makes the parent recompute its own limit. If the parent's value
            // changes in turn, the same handler fires on the parent, so the update climbs the tree
            // until a value stops changing.
            ActualMinHeightProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.OnActualMinHeightChanged());
            ActualMinWidthProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.OnActualMinWidthChanged());
            ActualMaxHeightProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.OnActualMaxHeightChanged());
            ActualMaxWidthProperty.Changed.AddClassHandler<DockItemBase>((x, _) => x.OnActualMaxWidthChanged());
        }

        /// <summary>
        /// These start as Star to match the default of DockWidthProperty and DockHeightProperty.
        /// </summary>
        GridLength actualDockWidth = GridLength.Star;
        GridLength actualDockHeight = GridLength.Star;
        /// <summary>
        /// This starts false. The constructor's call to UpdateActualIsVisible sets its first real
        /// value.
        /// </summary>
        bool actualIsVisible;
        DockGroup dockParent;
        /// <summary>
        /// Entries are appended by AddToHistory and removed by RemoveFromHistory. List.Add allows
        /// duplicates, and Remove drops only the first equal entry.
        /// </summary>
        readonly List<DockInfo> dockHistory = new List<DockInfo>();
        DockManager dockManager;
        bool isFloatingRootItem;

        /// <summary>
        /// This is non-null only between a start and an end serialization event. It is declared as
        /// serializable content in OnSerializeProperties, so the serializer reads or fills it.
        /// </summary>
        public object SerializationInfo { get; private set; }

        /// <summary>
        /// Min limits start at 0 and max limits at infinity, matching the layout defaults before
        /// any update runs.
        /// </summary>
        double actualMinHeight;
        double actualMinWidth;
        double actualMaxHeight = double.PositiveInfinity;
        double actualMaxWidth = double.PositiveInfinity;

        protected DockItemBase()
        {
            // Stores this item as its own DockItem attached value.
            DockManager.SetDockItem(this, this);
            UpdateActualIsVisible();

            // The handlers listen for both Direct and Bubble. The start and end handlers do not
            // check the source, so a serialization event raised on a nested item also runs this
            // item's handler. Only OnSerializeProperties filters by OriginalSource.
            AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.SerializePropertiesEvent,  OnSerializeProperties, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        /// <summary>
        /// Gets or sets the dock width. This is a dependency property.
        /// </summary>
        public GridLength DockWidth
        {
            get
            {
                return GetValue(DockWidthProperty);
            }
            set
            {
                SetValue(DockWidthProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the dock height. This is a dependency property.
        /// </summary>
        public GridLength DockHeight
        {
            get
            {
                return GetValue(DockHeightProperty);
            }
            set
            {
                SetValue(DockHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets the group containing the current item, if the item is docked.
        /// </summary>
        public DockGroup DockParent
        {
            get { return dockParent; }
            internal set
            {
                // Setting the same group again returns early, so OnDockParentChanged only sees
                // real changes, with the previous parent as the first argument.
                if (dockParent == value)
                    return;
                DockGroup old = dockParent;
                dockParent = value;
                OnDockParentChanged(old, dockParent);
            }
        }
        /// <summary>
        /// Returns null unless the top of the DockParent chain is a FloatGroup. A parentless item
        /// that is itself a FloatGroup returns itself.
        /// </summary>
        public FloatGroup FloatGroup
        {
            get { return this.GetRoot() as FloatGroup; }
        }
        public AutoHideGroup AutoHideGroup
        {
            get { return this.GetRoot() as AutoHideGroup; }
        }
        internal GridLength ActualDockWidth
        {
            get { return actualDockWidth; }
            private set { SetAndRaise(ActualDockWidthProperty, ref actualDockWidth, value); }
        }
        internal GridLength ActualDockHeight
        {
            get { return actualDockHeight; }
            private set { SetAndRaise(ActualDockHeightProperty, ref actualDockHeight, value); }
        }
        internal bool ActualIsVisible
        {
            get { return actualIsVisible; }
            private set { SetAndRaise(ActualIsVisibleProperty, ref actualIsVisible, value); }
        }
        internal IEnumerable<DockInfo> DockHistory
        {
            get { return dockHistory; }
        }
        internal IItemCollectionAccessor ParentCollectionAccessor { get; set; }
        internal bool IsFloatingRootItem
        {
            get { return isFloatingRootItem; }
            set
            {
                SetAndRaise(IsFloatingRootItemProperty, ref isFloatingRootItem, value);
            }
        }
        internal string SerializableParentName { get; set; }
        internal string SerializableName { get; set; }
        internal bool ItemIsOwnContainer { get; set; }

        internal double ActualMinHeight
        {
            get { return actualMinHeight; }
            set
            {
                SetAndRaise(ActualMinHeightProperty, ref actualMinHeight, value);
            }
        }
        internal double ActualMaxHeight
        {
            get { return actualMaxHeight; }
            set
            {
                SetAndRaise(ActualMaxHeightProperty, ref actualMaxHeight, value);
            }
        }
        internal double ActualMinWidth
        {
            get { return actualMinWidth; }
            set
            {
                SetAndRaise(ActualMinWidthProperty, ref actualMinWidth, value);
            }
        }
        internal double ActualMaxWidth
        {
            get { return actualMaxWidth; }
            set
            {
                SetAndRaise(ActualMaxWidthProperty, ref actualMaxWidth, value);
            }
        }

        /// <summary>
        /// This only records the entry. Nothing in this class reads the history except through the
        /// DockHistory enumeration.
        /// </summary>
        internal void AddToHistory(DockInfo dockInfo)
        {
            dockHistory.Add(dockInfo);
        }
        internal void RemoveFromHistory(DockInfo dockInfo)
        {
            dockHistory.Remove(dockInfo);
        }
        /// <summary>
        /// The concrete subclass creates the info object. PrepareSerializationInfo then fills the
        /// fields common to all items, and subclasses may extend it to add their own.
        /// </summary>
        internal ItemSerializationInfo GetSerializationInfo()
        {
            ItemSerializationInfo info = CreateSerializationInfo();
            PrepareSerializationInfo(info);
            return info;
        }
        /// <summary>
        /// This is a visitor hook. The base applies the action to this item only, and overrides may
        /// visit further items.
        /// </summary>
        protected internal virtual void Accept(Action<DockItemBase> action)
        {
            action(this);
        }
        protected internal virtual void AfterRemove(DockGroup oldParent)
        {
        }
        protected internal virtual void AfterInsert(DockGroup newParent)
        {
        }

        protected internal virtual void UpdateCommands()
        {
            // This does nothing while the item has no dock manager.
            dockManager?.CommandService.UpdateCommand(this);
        }

        private protected abstract ItemSerializationInfo CreateSerializationInfo();
        protected virtual void ApplySerializationInfo(ItemSerializationInfo serializationInfo)
        {
            // Assigning DockHeight and DockWidth goes through the styled properties, so the class
            // handlers also recompute ActualDockHeight and ActualDockWidth.
            DockHeight = serializationInfo.DockHeight;
            DockWidth = serializationInfo.DockWidth;
            SerializableParentName = serializationInfo.ParentName;
            SerializableName = serializationInfo.Id;
        }
        private protected virtual void PrepareSerializationInfo(ItemSerializationInfo serializationInfo)
        {
            serializationInfo.DockHeight = DockHeight;
            serializationInfo.DockWidth = DockWidth;
            serializationInfo.Id = SerializableName;
            serializationInfo.ParentName = SerializableParentName;
            // Stores the runtime type's short name, not the declared type, so a derived item
            // records its own class name.
            serializationInfo.TypeName = GetType().Name;
        }
        private protected virtual void OnDockParentChanged(DockGroup oldParent, DockGroup newParent)
        {
        }
        /// <summary>
        /// The item detaches from the old manager before attaching to the new one, and only then
        /// stores the new manager. Either argument may be null when the item gains or loses a
        /// manager.
        /// </summary>
        private protected virtual void OnDockManagerChanged(DockManager oldManager, DockManager newManager)
        {
            oldManager?.DetachFromLogicalTree(this);
            newManager?.AttachToLogicalTree(this);
            dockManager = newManager;
        }
        private protected void UpdateActualIsVisible()
        {
            // Both the layout visibility and the subclass condition must hold. For example,
            // IsVisible true with GetActualIsVisible false gives false.
            ActualIsVisible = IsVisible && GetActualIsVisible();
        }

        void OnDockManagerChanged(AvaloniaPropertyChangedEventArgs e)
        {
            OnDockManagerChanged(e.OldValue as DockManager, e.NewValue as DockManager);
        }
        void OnActualIsVisibleChanged()
        {
            UpdateFloatGroupStyle();
        }
        /// <summary>
        /// This only has an effect when the item sits under a FloatGroup. The group refreshes its
        /// style, presumably from the changed visibility.
        /// </summary>
        private protected void UpdateFloatGroupStyle()
        {
            (this.GetRoot() as FloatGroup)?.UpdateGroupStyle();
        }
        /// <summary>
        /// The actual sizes are recomputed before visibility, so a hidden item already reports zero
        /// dock size when ActualIsVisible changes.
        /// </summary>
        private protected virtual void OnIsVisibleChanged()
        {
            UpdateActualDockWidth();
            UpdateActualDockHeight();
            UpdateActualIsVisible();
            if (!IsVisible)
            {
                // On hide, the manager re-checks the active item, receiving the item and its
                // current parent. It is skipped if there is no manager.
                dockManager?.CheckActiveItemOnCloseOrHide(this, DockParent, false);
            }
        }
        /// <summary>
        /// The base version adds no condition. Subclasses override this to narrow ActualIsVisible,
        /// and they must call UpdateActualIsVisible when their condition changes.
        /// </summary>
        private protected virtual bool GetActualIsVisible()
        {
            return true;
        }
        protected internal virtual void SetIsActive(bool isActive)
        {
        }
        /// <summary>
        /// These base versions pass the layout limits through unchanged. Groups may override them
        /// to combine their children's limits.
        /// </summary>
        private protected virtual double GetActualMinHeight()
        {
            return MinHeight;
        }
        private protected virtual double GetActualMaxHeight()
        {
            return MaxHeight;
        }
        private protected virtual double GetActualMinWidth()
        {
            return MinWidth;
        }
        private protected virtual double GetActualMaxWidth()
        {
            return MaxWidth;
        }

        /// <summary>
        /// Returns the root group of the DockParent chain, or null if that root is not a DockGroup.
        /// </summary>
        protected internal virtual Visual GetUiScope()
        {
            return this.GetRoot();
        }

        /// <summary>
        /// These Update methods are protected so subclasses can force a recompute when inputs other
        /// than the layout limits change.
        /// </summary>
        protected void UpdateActualMinHeight()
        {
            ActualMinHeight = GetActualMinHeight();
        }
        protected void UpdateActualMaxHeight()
        {
            ActualMaxHeight = GetActualMaxHeight();
        }
        protected void UpdateActualMinWidth()
        {
            ActualMinWidth = GetActualMinWidth();
        }
        protected void UpdateActualMaxWidth()
        {
            ActualMaxWidth = GetActualMaxWidth();
        }
        void UpdateActualDockWidth()
        {
            // For example, DockWidth 2* while visible gives 2*, and the same item hidden gives
            // ZeroLength.
            ActualDockWidth = IsVisible ? DockWidth : ZeroLength;
        }
        void UpdateActualDockHeight()
        {
            ActualDockHeight = IsVisible ? DockHeight : ZeroLength;
        }
        /// <summary>
        /// Each of these four handlers asks the parent to recompute the matching limit. Without a
        /// parent, nothing happens.
        /// </summary>
        void OnActualMaxHeightChanged()
        {
            DockParent?.UpdateActualMaxHeight();
        }
        void OnActualMaxWidthChanged()
        {
            DockParent?.UpdateActualMaxWidth();
        }
        void OnActualMinWidthChanged()
        {
            DockParent?.UpdateActualMinWidth();
        }
        void OnActualMinHeightChanged()
        {
            DockParent?.UpdateActualMinHeight();
        }

        void OnStartDeserializing(object sender, RoutedEventArgs e)
        {
            // Creates an empty, type-specific info object for the deserializer to fill through the
            // SerializationInfo property before the end event.
            SerializationInfo = CreateSerializationInfo();
        }
        void OnEndDeserializing(object sender, RoutedEventArgs e)
        {
            // The value is applied only if it is an ItemSerializationInfo. It is cleared in every
            // case so the object is not kept after loading.
            var info = SerializationInfo as ItemSerializationInfo;
            if (info != null)
            {
                ApplySerializationInfo(info);
            }
            SerializationInfo = null;
        }

        void OnStartSerializing(object sender, RoutedEventArgs e)
        {
            // Takes the snapshot when serialization starts, so the serializer reads a filled
            // object from SerializationInfo.
            SerializationInfo = GetSerializationInfo();
        }

        void OnEndSerializing(object sender, RoutedEventArgs e)
        {
            // Releases the snapshot once writing is finished.
            SerializationInfo = null;
        }


        void OnSerializeProperties(object sender, SerializePropertiesEventArgs e)
        {
            // Requests bubbling up from nested items are ignored here, so this item's property is
            // added only to requests made for the item itself.
            if (e.OriginalSource == this)
            {
                e.AddSerializableProperty("SerializationInfo", SerializationVisibility.Content);

                // The manager is taken from the DockManager attached property, falling back to the
                // serializer lookup. If both are null, only SerializationInfo is declared.
                var manager = DockManager.GetDockManager(this) ?? DockManagerSerializer.GetSerializer(this);
                if (manager != null)
                {
                    // A fresh request is raised on the manager with this item as its source. The
                    // properties and descriptors it collects are then merged into the original
                    // request.
                    var eventArgs = new SerializePropertiesEventArgs(SerializationManager.SerializePropertiesEvent, this);
                    manager.RaiseEvent(eventArgs);
                    e.Properties.AddRange(eventArgs.Properties);
                    e.Descriptors.AddRange(eventArgs.Descriptors);
                }
            }
        }
    }
}
