/*
 * A menu toolbar item whose drop-down is a PopupMenu created in the constructor. Items,
 * ItemsSource, ItemCount and the Opened, Opening, Closed and Closing events all forward to that
 * sub-menu, which also serves as the item's popup. IsPopupOpen is a two-way property kept in step
 * in both directions: the popup open and close callbacks set it, and setting it opens or closes
 * the drop-down unless the popup already matches. Whether pointer enter opens immediately, and
 * whether pointer leave closes, depends on whether the surrounding navigation auto-opens menu
 * items. As an items holder it reports itself as a Menu and adopts added non-generated items as
 * their logical parent.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Avalonia;
    using Avalonia.Collections;
    using Avalonia.Controls;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Interactivity;
    using Avalonia.LogicalTree;
    using Avalonia.Metadata;
    using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
    using Zenlavo.AvaloniaUI.Controls.Bars.Items;
    using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
    using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

    public class ToolbarMenuItem : ToolbarButtonBaseItem, IToolbarItemsHolder {
        public static readonly DirectProperty<ToolbarMenuItem, ToolbarItemCollection> ItemsProperty =
            Toolbar.ItemsProperty.AddOwner<ToolbarMenuItem>(x => x.Items);

        public static readonly DirectProperty<ToolbarMenuItem, IEnumerable> ItemsSourceProperty =
           Toolbar.ItemsSourceProperty.AddOwner<ToolbarMenuItem>(x => x.ItemsSource,
               (x, v) => x.ItemsSource = v);
        public static readonly DirectProperty<ToolbarItemGroup, int> ItemCountProperty = ItemsControl.ItemCountProperty.AddOwner<ToolbarItemGroup>(x => x.ItemCount);

        public static readonly DirectProperty<ToolbarMenuItem, DropDownOpenMode> DropDownOpenModeProperty
            = ToolbarButtonItem.DropDownOpenModeProperty.AddOwner<ToolbarMenuItem>(x => x.DropDownOpenMode, (o, v) => o.DropDownOpenMode = v, DropDownOpenMode.Default);

        public static readonly DirectProperty<ToolbarMenuItem, bool> IsPopupOpenProperty =
            AvaloniaProperty.RegisterDirect<ToolbarMenuItem, bool>("IsPopupOpen", o => o.IsPopupOpen, (o, v) => o.IsPopupOpen = v, unsetValue: false, defaultBindingMode: BindingMode.TwoWay);


        bool isPopupOpen;

        DropDownOpenMode dropDownOpenMode;

        PopupMenu subMenu;
        public ToolbarMenuItem() {
            // subMenu is assigned first because SubMenu, PopupCore and the calls after it all read
            // it. The sub-menu helper's events are then owned by this item.
            subMenu = CreateSubMenu();
            SubMenu.Helper.EventsOwner = this;
            PopupCore.PopupOwner = this;
            SetPopupLogicalParent(SubMenu);
            RestoreDropDownControlLogicalParent();
        }

        public bool IsPopupOpen {
            get {return isPopupOpen;}
            set { SetAndRaise(IsPopupOpenProperty, ref this.isPopupOpen, value); }
        }
        public DropDownOpenMode DropDownOpenMode {
            get { return dropDownOpenMode; }
            set { SetAndRaise(DropDownOpenModeProperty, ref this.dropDownOpenMode, value); }
        }

        /// <summary>
        /// Overridable factory called from the base constructor chain of this class, so an override
        /// runs before a derived constructor body. The menu it returns is flagged internal.
        /// </summary>
        protected virtual PopupMenu CreateSubMenu() {
            return new PopupMenu() { IsInternal = true };
        }
        protected internal PopupMenu SubMenu {
            get {return subMenu; }
        }

        protected internal override IPopup PopupCore {
            get { return SubMenu; }
        }
        /// <summary>
        /// There is no setter: the collection is the sub-menu's own, so items added here live in
        /// the popup.
        /// </summary>
        [Content]
        public ToolbarItemCollection Items {
            get { return SubMenu.Items; }
        }
        public IEnumerable ItemsSource {
            get { return SubMenu.ItemsSource; }
            set { SubMenu.ItemsSource = value; }
        }

        public int ItemCount { get { return SubMenu.ItemCount; } }

        Zenlavo.AvaloniaUI.Controls.Ribbon.RibbonControl IToolbarItemsHolder.Ribbon => Ribbon;
        /// <summary>
        /// The header is used as the name only when it is a string; any other header gives null.
        /// </summary>
        string IToolbarItemsHolder.Name => Header as string;

        INavigatable IToolbarItemsHolder.Navigatable => SubMenu;

        protected override bool CanOpenDropdownOnEnterKey {
            get { return true; }
        }
        ToolbarManager IToolbarItemsHolder.Manager {
            get {return Manager; }
        }
        ToolbarItemsHolderType IToolbarItemsHolder.Type {
            get { return ToolbarItemsHolderType.Menu; }
        }
        ToolbarDisplayMode IToolbarItemsHolder.ToolbarDisplayMode {
            get { return ToolbarDisplayMode.Default; }
        }
        void IToolbarItemsHolder.UpdateItems() {
            ((IToolbarItemsHolder)SubMenu).UpdateItems();
        }
        IEnumerable<ToolbarItem> IToolbarItemsHolder.Containers {
            // With an ItemsSource, the generated containers come from the sub-menu; otherwise the
            // declared Items are returned.
            get { return ItemsSource != null ? ((IToolbarItemsHolder)SubMenu).Containers : Items; }
        }

        /// <summary>
        /// Handlers are stored on the sub-menu rather than on this item, so removing them must go
        /// through the same accessor.
        /// </summary>
        public event EventHandler Opened {
            add { SubMenu.Opened += value; }
            remove {SubMenu.Opened -= value; }
        }
        public event System.ComponentModel.CancelEventHandler Opening {
            add { SubMenu.Opening += value; }
            remove { SubMenu.Opening -= value; }
        }
        public event EventHandler Closed { 
            add { SubMenu.Closed += value; }
            remove { SubMenu.Closed -= value; }
        }
        public event System.ComponentModel.CancelEventHandler Closing {
            add {SubMenu.Closing += value; }
            remove { SubMenu.Closing -= value; }
        }
        protected internal override DropDownArrowVisibility GetDropDownArrowVisibility() {
            // Inside a toolbar displayed as the main menu the arrow is hidden. Elsewhere,
            // including when there is no toolbar, it is shown.
            if(Toolbar != null && Toolbar.DisplayMode == ToolbarDisplayMode.MainMenu) return DropDownArrowVisibility.Hide;
            return DropDownArrowVisibility.ShowArrow;
        }
        protected internal override DropDownOpenMode GetDropDownOpenMode() {
            // Default resolves to Press; any explicit mode is returned unchanged.
            if(DropDownOpenMode == DropDownOpenMode.Default) {
                return DropDownOpenMode.Press;
            }
            return DropDownOpenMode;
        }
        protected internal override void OnAccessKeyPressed(RoutedEventArgs e, ToolbarItemAccessKeyPressMode mode) {
            // The access key activates child navigation through the holder's navigation. The mode
            // argument is not consulted, and nothing happens when there is no navigation.
            if(Navigation != null) {
                Navigation.ActivateChildNavigation(this, true);
            }
        }
        protected override void OnManagerChanged(ToolbarManager prev) {
            base.OnManagerChanged(prev);
            // The sub-menu shares this item's manager, so its items resolve against the same
            // manager.
            SubMenu.Manager = Manager;
        }
        protected internal override void OnContentBorderPress(PointerEventArgs e) {
            // Navigation mode is sampled before the base handling, which may change it. Navigation
            // is then checked only when the press did not start in navigation mode, so the
            // argument passed there is always true.
            bool wasInNavigationMode = SelectionManager != null && SelectionManager.IsInNavigationMode;
            base.OnContentBorderPress(e);
            if (!wasInNavigationMode)
                Navigation?.CheckActivateNavigation(this, !wasInNavigationMode);
        }
        protected internal NavigationBase Navigation {
            // Null whenever the item has no holder, or the holder has no navigatable.
            get { return Holder?.Navigatable?.Navigation; }
        }
        protected internal PopupMenuNavigation ChildNavigation {
            get { return SubMenu.Navigation; }
        }
        protected bool IsInMainMenu {
            get { return Toolbar != null && Toolbar.DisplayMode == ToolbarDisplayMode.MainMenu; }
        }
        protected override bool SupportAutoOpenCore {
            get { return Navigation != null && Navigation.AutoOpenMenuItems; }
        }
        protected override PopupActionMode GetPointerEnterOpenMode() {
            // Opens immediately only under auto-open navigation with SupportAutoOpen true.
            // Otherwise, including when there is no navigation, opening is delayed.
            if(Navigation == null || !Navigation.AutoOpenMenuItems) return PopupActionMode.Delayed;
            if(((INavigationItem)this).SupportAutoOpen == false) return PopupActionMode.Delayed;
            return PopupActionMode.Immediately;
        }
        protected override PopupActionMode GetPointerLeaveCloseMode() {
            // Under the same conditions that open immediately, pointer leave never closes the
            // menu. In every other case closing is delayed.
            if(Navigation == null || !Navigation.AutoOpenMenuItems) return PopupActionMode.Delayed;
            if(((INavigationItem)this).SupportAutoOpen == false) return PopupActionMode.Delayed;
            return PopupActionMode.Never;
        }

        protected internal override bool GetDeactivateNavigationOnClick() {
            // Returning false means clicking this item does not deactivate navigation.
            return false;
        }
        internal override void AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            // The target must be a ToolbarMenuItem, or this cast throws.
            ToolbarMenuItem result = (ToolbarMenuItem)item;
            // The clone's ItemsSource is bound to this item's ItemsSource through a
            // PropertySubscriber. Only declared Items are cloned, not generated containers.
            item.Bind(ItemsSourceProperty, new PropertySubscriber<IEnumerable>(item, this, ItemsSourceProperty));
            foreach(var c in Items) {
                result.Items.Add(c.Clone());
            }
        }
        DropTargetIndicatorControl IToolbarItemsHolder.DropIndicator => null;
        void IToolbarItemsHolder.ShowDropTarget(bool show) {
        }
        void IToolbarItemsHolder.ShowDropTarget(ToolbarItem item, bool show) {
        }
        void IToolbarItemsHolder.OnItemRemoved(ToolbarItem item) {
            // The parent is released only for declared items whose logical parent is this item, so
            // items parented elsewhere are left alone.
            if(!item.IsGeneratedContainer && Equals(((ILogical)item).LogicalParent, this)) {
                ((ISetLogicalParent)item).SetParent(null);
            }
        }
        void IToolbarItemsHolder.OnItemAdded(ToolbarItem item) {
            // Only declared items that have no logical parent yet are adopted. Generated
            // containers are left to their generator.
            if(!item.IsGeneratedContainer && ((ILogical)item).LogicalParent == null) {
                ((ISetLogicalParent)item).SetParent(this);
            }
        }
        internal override ToolbarItemSerializationInfo CreateSerializationInfo() {
            return new ToolbarMenuItemSerializationInfo(this);
        }

        protected override void RestoreDropDownControlLogicalParent() {
            base.RestoreDropDownControlLogicalParent();
        }
        protected override void OnPopupOpenedCore() {
            base.OnPopupOpenedCore();
            // Keeps the public property in step with the popup. The resulting change reaches
            // OnIsPopupOpenChanged, where the state check stops it from opening the drop-down
            // again.
            IsPopupOpen = true;
        }
        protected override void OnPopupClosedCore() {
            base.OnPopupClosedCore();
            IsPopupOpen = false;
        }
        protected override void  OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == IsPopupOpenProperty) {
                OnIsPopupOpenChanged();
            }
        }
        void OnIsPopupOpenChanged() {
            // When the popup's state already equals the property, as it does when the change came
            // from the popup callbacks, nothing more is done. This prevents a loop between the
            // property and the popup.
            if (IsPopupOpen == PopupCore.IsPopupOpen)
                return;
            if(IsPopupOpen) {
                OpenDropDown();
            }
            else {
                CloseDropDown();
            }
        }
        /// <summary>
        /// Key tips stay active after this item executes.
        /// </summary>
        protected override bool ShouldDeactivateKeyTipsOnExecute { get { return false; } }
        bool IToolbarItemsHolder.IsVisible => IsVisible;
    }
}
