/*
 * Groups toolbar items inside one child items control. The constructor creates the group's own
 * item collection and that control, then points the control at ItemsSource when one is set and at
 * Items otherwise; the control is pointed again whenever ItemsSource changes. When a template is
 * applied, the control becomes the content of the part named PART_GroupContent. As an items
 * holder, the group reports either generated containers or declared items, and it passes ribbon
 * and command-layout changes down to the control. Cloning copies every current container into the
 * clone's Items.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars {
    using System.Collections;
    using System.Collections.Specialized;
    using Avalonia.Data;
    using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
    using Zenlavo.AvaloniaUI.Controls.Bars.Items;

    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
    using Zenlavo.AvaloniaUI.Controls.Ribbon;
    using Avalonia.Controls.Templates;
    using Avalonia.Controls.Primitives;
    using System.Collections.Generic;
    using System.Linq;
    using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
    using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
    using Avalonia.Metadata;
    public class ToolbarItemGroup : ToolbarItem, IToolbarItemsHolder {
        ToolbarItemCollection items;
        IEnumerable itemsSource;
        ToolbarItemGroupLayoutPanel itemsPanel;

        public static readonly DirectProperty<ToolbarItemGroup, ToolbarItemCollection> ItemsProperty =
            Toolbar.ItemsProperty.AddOwner<ToolbarItemGroup>(o => o.Items);

        public static readonly DirectProperty<ToolbarItemGroup, IEnumerable> ItemsSourceProperty =
            Toolbar.ItemsSourceProperty.AddOwner<ToolbarItemGroup>(o => o.ItemsSource,
                (o, value) => o.ItemsSource = value);

        public static readonly DirectProperty<ToolbarItemGroup, int> ItemCountProperty = ItemsControl.ItemCountProperty.AddOwner<ToolbarItemGroup>(x => x.ItemCount);

        public ToolbarItemGroup() {
            this.items = new ToolbarItemCollection(this);
            this.items.CollectionChanged += this.OnItemsCollectionChanged;
            // GroupControl must exist before UpdateItemsSource, which writes to it. ItemsSource is
            // still null at this point, so the control starts out showing Items.
            GroupControl = CreateItemsControl();
            UpdateItemsSource();
        }
        protected virtual void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        }
        internal override ToolbarItemSerializationInfo CreateSerializationInfo() {
            return new ToolbarGroupItemSerializationInfo(this);
        }
        /// <summary>
        /// True unless the ribbon item layout mode attached to this group is Column.
        /// </summary>
        internal bool ActAsItemGroup { get { return RibbonPageGroup.GetItemLayoutMode(this) != RibbonItemLayoutMode.Column; } }
        [Content]
        public ToolbarItemCollection Items {
            get { return this.items; }
            private set { SetAndRaise(ItemsProperty, ref this.items, value); }
        }
        public IEnumerable ItemsSource {
            get { return this.itemsSource; }
            set { SetAndRaise(ItemsSourceProperty, ref this.itemsSource, value); }
        }
        protected virtual ToolbarItemGroupItemsControl CreateItemsControl() {
            return new ToolbarItemGroupItemsControl(this);
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ItemsSourceProperty) {
                UpdateItemsSource();
            }
        }
        void UpdateItemsSource() {
            // A non-null ItemsSource takes priority. Setting it back to null, as
            // ClearGeneratedItem does, makes the control show Items again.
            GroupControl.ItemsSource = ItemsSource ?? this.Items;
        }
        /// <summary>
        /// Read from the control, so it counts whichever collection the control is currently
        /// showing, generated or declared.
        /// </summary>
        public int ItemCount { get { return GroupControl.ItemCount; } }
        protected internal ToolbarItemGroupItemsControl GroupControl { get; protected set; }
        protected ContentPresenter ContentPresenter { get; set; }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // Clearing the previous presenter's content releases GroupControl, so it can become
            // the content of the presenter found in the new template.
            if(ContentPresenter != null) {
                ContentPresenter.Content = null;
            }
            base.OnApplyTemplate(e);
            ContentPresenter = e.NameScope.Find<ContentPresenter>("PART_GroupContent");
            ContentPresenter.Content = GroupControl;
        }
        protected internal ToolbarItemGroupLayoutPanel ItemsPanel {
            get { return itemsPanel; }
            set {
                // The same instance is ignored, so OnItemsPanelChanged runs only when the panel
                // really changes.
                if(ItemsPanel == value) {
                    return;
                }
                itemsPanel = value;
                OnItemsPanelChanged();
            }
        }
        IEnumerable<ToolbarItem> IToolbarItemsHolder.Containers {
            // With an ItemsSource the children are generated, so they are read from the container
            // generator and filtered to ToolbarItem; otherwise the declared Items are the
            // containers.
            get { return ItemsSource != null ? GroupControl.ContainerGenerator.Containers.OfType<ToolbarItem>() : Items; }
        }
        RibbonControl IToolbarItemsHolder.Ribbon => Ribbon;
        string IToolbarItemsHolder.Name => Name;
        ToolbarManager IToolbarItemsHolder.Manager => Manager;
        ToolbarDisplayMode IToolbarItemsHolder.ToolbarDisplayMode => ToolbarDisplayMode.Default;
        /// <summary>
        /// Takes the type of the holder this group sits in, or Toolbar when there is no holder.
        /// </summary>
        ToolbarItemsHolderType IToolbarItemsHolder.Type => Holder?.Type ?? ToolbarItemsHolderType.Toolbar;
        INavigatable IToolbarItemsHolder.Navigatable => Holder?.Navigatable;
        void IToolbarItemsHolder.ShowDropTarget(bool show) {
        }
        void IToolbarItemsHolder.ShowDropTarget(ToolbarItem item, bool show) {
        }
        DropTargetIndicatorControl IToolbarItemsHolder.DropIndicator => null;
        protected virtual void OnItemsPanelChanged() { 
        }
        void IToolbarItemsHolder.UpdateItems() {
        }
        protected internal override void ClearGeneratedItem() {
            // Clearing ItemsSource goes through OnPropertyChanged, which makes GroupControl show
            // Items again before the base cleanup runs.
            ItemsSource = null;
            base.ClearGeneratedItem();
        }
        protected internal virtual void ValidateItems() { }
        internal override  void  AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            // The target must be a ToolbarItemGroup, or this cast throws InvalidCastException.
            ToolbarItemGroup result = (ToolbarItemGroup)item;
            item.Bind(RibbonPageGroup.ItemGroupLayoutModeProperty, new PropertySubscriber<RibbonItemGroupLayoutMode>(item, this, RibbonPageGroup.ItemGroupLayoutModeProperty), BindingPriority.LocalValue);
            // Every container is cloned into the clone's declared Items, including generated ones.
            // A group fed by ItemsSource therefore yields a clone with plain items and no
            // ItemsSource.
            foreach (var c in ((IToolbarItemsHolder)this).Containers) { 
                result.Items.Add(c.Clone());
            }
        }
        protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
            // Only the two small modes are offered, never Large.
            return  RibbonItemDisplayMode.Small  | RibbonItemDisplayMode.SmallGlyph;
        }
        internal override void ResetRibbonLayoutState() {
            base.ResetRibbonLayoutState();
            // After the base reset, the group's ribbon layout info goes back to two rows.
            RibbonPageGroupItemsPanel.GetLayoutInfo(this).GroupRowCount = 2;
        }
        protected override void OnRibbonCommandLayoutChanged() {
            base.OnRibbonCommandLayoutChanged();
            // The control gets the same command layout, so the items inside it lay out
            // consistently with the group.
            GroupControl.RibbonCommandLayout = RibbonCommandLayout;
        }
        protected override void OnRibbonChanged() {
            base.OnRibbonChanged();
            // Passes the new ribbon down so the child control can update against it.
            GroupControl.OnRibbonChanged(Ribbon);
        }
        void IToolbarItemsHolder.OnItemRemoved(ToolbarItem item) {
        }

        void IToolbarItemsHolder.OnItemAdded(ToolbarItem item) {
        }
        bool IToolbarItemsHolder.IsVisible => IsVisible;
    }
}
