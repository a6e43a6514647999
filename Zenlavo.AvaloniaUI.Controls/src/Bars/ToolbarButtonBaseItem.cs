/*
 * Gives a toolbar item a drop-down popup and serves as that popup's IPopupOwner, supplying its
 * placement (anchor, mode, gravity and rectangle) from whether the item sits in a menu or on a
 * toolbar docked left or right. Opening goes in this order: OnBeforeOpenPopup, the BeforeOpenPopup
 * event, placing the popup element in the LayoutPanel, setting owner and parent navigation, then
 * OpenPopup with IsPopupOpening raised; if the popup is not open afterwards, the element is taken
 * out again. When a popup exists and no split arrow is shown, the press, click, Enter-key and
 * keyboard paths open or toggle the drop-down. The popup's opened and closed callbacks keep the
 * ":dropdown-open" pseudo-classes in step with its state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarButtonBaseItem : ToolbarItem, IPopupOwner {
        /// <summary>
        /// Unset value Right matches the field's initial value, so clearing the property returns to
        /// the default alignment.
        /// </summary>
        public static readonly DirectProperty<ToolbarButtonBaseItem, DropDownArrowAlignment> DropDownArrowAlignmentProperty =
            AvaloniaProperty.RegisterDirect<ToolbarButtonBaseItem, DropDownArrowAlignment>(nameof(DropDownArrowAlignment),
                o => o.DropDownArrowAlignment,
                (o, value) => { o.DropDownArrowAlignment = value; },
                unsetValue: DropDownArrowAlignment.Right
            );
        DropDownArrowAlignment dropDownArrowAlignment = DropDownArrowAlignment.Right;
        /// <summary>
        /// Set by CloseDropDownCore in main-menu mode and consumed at the end of
        /// OnContentBorderPress, after the base handler has run.
        /// </summary>
        bool _deactivateMainMenuNavigation;
        static ToolbarButtonBaseItem() {
            // The arrow's position changes the item's desired size, so a new alignment forces a
            // re-measure.
            AffectsMeasure<ToolbarButtonBaseItem>(DropDownArrowAlignmentProperty);
        }
        /// <summary>
        /// Clearing the parent first lets the popup be moved from whatever logical parent it had
        /// onto this item.
        /// </summary>
        protected virtual void SetPopupLogicalParent(IPopup popup) {
            if (popup == null)
                return;
            ISetLogicalParent setLogicalParent = popup.Popup;
            if (setLogicalParent != null) {
                setLogicalParent.SetParent(null);
                setLogicalParent.SetParent(this);
            }
        }
        /// <summary>
        /// Undoes SetPopupLogicalParent and also drops the owner link that OpenDropDownCore sets.
        /// </summary>
        protected virtual void ClearPopupLogicalParent(IPopup popup) {
            if (popup == null)
                return;
            ISetLogicalParent setLogicalParent = popup.Popup;
            if (setLogicalParent != null) {
                setLogicalParent.SetParent(null);
            }
            popup.PopupOwner = null;
        }
        /// <summary>
        /// Null here means the item has no drop-down; every open, close and activation path checks
        /// for it and then does nothing.
        /// </summary>
        protected internal virtual IPopup PopupCore { get { return null; } }
        public DropDownArrowAlignment DropDownArrowAlignment {
            get { return dropDownArrowAlignment; }
            set { SetAndRaise(DropDownArrowAlignmentProperty, ref dropDownArrowAlignment, value); }
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == DropDownArrowAlignmentProperty) {
                OnDropDownArrowAlignmentChanged();
            }
        }
        protected virtual void OnDropDownArrowAlignmentChanged() {
            InvalidateLayoutPanel();
        }
        /// <summary>
        /// Vertical items cannot show the arrow below, so Bottom is reported as Right; for example
        /// Bottom with IsVertical gives Right, Bottom on a horizontal item stays Bottom.
        /// </summary>
        protected internal override DropDownArrowAlignment GetDropDownArrowLocation() {
            if (DropDownArrowAlignment == DropDownArrowAlignment.Bottom && IsVertical) {
                return DropDownArrowAlignment.Right;
            }
            return DropDownArrowAlignment;
        }
        public void OpenDropDown() {
            OpenDropDownCore();
        }
        public void CloseDropDown() {
            CloseDropDownCore();
        }
        /// <summary>
        /// True only while PopupCore.OpenPopup runs and exposed through IPopupOwner, so the popup
        /// can tell a call made while opening from later ones.
        /// </summary>
        protected bool IsPopupOpening { get; set; }


        internal event EventHandler BeforeOpenPopup;
        protected internal virtual void OpenDropDownCore() {
            // A false result from OnBeforeOpenPopup cancels before the event is raised or the
            // visual tree changes.
            if (PopupCore == null || !OnBeforeOpenPopup())
                return;
            BeforeOpenPopup?.Invoke(this, EventArgs.Empty);
            // The result is ignored: with no LayoutPanel nothing is added, but opening is still
            // attempted.
            PlacePopupToVisualTree();
            PopupCore.PopupOwner = this;
            try {
                // The focused item is recorded before the popup opens.
                SelectionManager?.RememberLastFocusedItem();
                UpdatePopupNavigation();
                IsPopupOpening = true;
                PopupCore.OpenPopup();
            } finally {
                IsPopupOpening = false;
            }
            // If the popup did not open, the element added above is removed so it does not stay in
            // the panel.
            if (!IsPopupOpenCore)
                RemovePopupFromVisualTree();
        }
        protected virtual bool OnBeforeOpenPopup() { return true; }
        /// <summary>
        /// Makes the item's container navigation the parent of the popup's navigation; this becomes
        /// null when the item has no navigatable.
        /// </summary>
        void UpdatePopupNavigation() {
            if (PopupCore?.Navigation != null)
                PopupCore.Navigation.ParentNavigation = (this as Internal.INavigationItem).Navigatable?.Navigation;
        }
        /// <summary>
        /// Returns false and adds nothing when the item has no LayoutPanel yet.
        /// </summary>
        protected virtual bool PlacePopupToVisualTree() {
            if (LayoutPanel == null)
                return false;
            LayoutPanel.SafeAddElement(PopupCore?.Popup);
            return true;
        }
        protected virtual void RemovePopupFromVisualTree() {
            LayoutPanel?.SafeRemoveElement(PopupCore?.Popup);
        }
        IToolbarItemsHolder IPopupOwner.Holder { get { return Holder; } }
        PopupActionMode IPopupOwner.OnPointerLeaveCloseMode { get { return GetPointerLeaveCloseMode(); } }
        PopupActionMode IPopupOwner.OnPointerEnterOpenMode { get { return GetPointerEnterOpenMode(); } }
        protected virtual void RestoreDropDownControlLogicalParent() { }
        void IPopupOwner.RestoreLogicalParent() {
            RestoreDropDownControlLogicalParent();
        }
        protected virtual PopupActionMode GetPointerLeaveCloseMode() { return PopupActionMode.Delayed; }
        protected virtual PopupActionMode GetPointerEnterOpenMode() { return PopupActionMode.Delayed; }
        /// <summary>
        /// Called back by the popup through IPopupOwner.OnPopupOpened.
        /// </summary>
        protected virtual void OnPopupOpenedCore() {
            PseudoClasses.Set(":dropdown-open", true);
            UpdatePartsClassesByDropDownState();
        }
        /// <summary>
        /// Closing also takes the popup element out of the panel, matching PlacePopupToVisualTree.
        /// </summary>
        protected virtual void OnPopupClosedCore() {
            PseudoClasses.Set(":dropdown-open", false);
            RemovePopupFromVisualTree();
            UpdatePartsClassesByDropDownState();
        }
        void IPopupOwner.OnPopupOpened() {
            OnPopupOpenedCore();
        }
        void IPopupOwner.OnPopupClosed() {
            OnPopupClosedCore();
        }
        bool IPopupOwner.IsPopupOpening { get { return IsPopupOpening; } }
        /// <summary>
        /// The popup that contains this item: the PopupMenu holder itself, or a ribbon page group's
        /// OwnerPopup; null for any other holder.
        /// </summary>
        IPopup IPopupOwner.ParentPopup {
            get {
                if (Holder is PopupMenu)
                    return ((PopupMenu)Holder);
                if (Holder is Zenlavo.AvaloniaUI.Controls.Ribbon.RibbonPageGroup)
                    return ((Zenlavo.AvaloniaUI.Controls.Ribbon.RibbonPageGroup)Holder).OwnerPopup;
                return null;
            }
        }
        /// <summary>
        /// Same case order as PlacementModeCore and PlacementGravityCore so the three agree: menu
        /// and left-docked open to the right (TopRight), right-docked to the left (TopLeft),
        /// otherwise below (BottomLeft).
        /// </summary>
        protected virtual PopupAnchor PlacementAnchorCore {
            get {
                if (Holder != null && Holder.Type == ToolbarItemsHolderType.Menu)
                    return PopupAnchor.TopRight;
                if (IsLeftDocked)
                    return PopupAnchor.TopRight;
                if (IsRightDocked)
                    return PopupAnchor.TopLeft;
                return PopupAnchor.BottomLeft;
            }
        }
        PopupAnchor IPopupOwner.PlacementAnchor { get { return PlacementAnchorCore; } }
        Avalonia.Controls.Control IPopupOwner.PlacementTarget { get { return this; } }
        protected virtual PlacementMode PlacementModeCore {
            get {
                if (HolderType == ToolbarItemsHolderType.Menu)
                    return PlacementMode.RightEdgeAlignedTop;
                if (IsLeftDocked)
                    return PlacementMode.RightEdgeAlignedTop;
                if (IsRightDocked)
                    return PlacementMode.LeftEdgeAlignedTop;
                return PlacementMode.BottomEdgeAlignedLeft;
            }
        }
        PlacementMode IPopupOwner.PlacementMode { get { return PlacementModeCore; } }
        /// <summary>
        /// The rectangle is in the item's own coordinates, starting at (0, 0).
        /// </summary>
        Rect IPopupOwner.PlacementRect {
            get {
                if (HolderType == ToolbarItemsHolderType.Menu)
                    return GetPlacementRectInMenu();
                return GetPlacementRectInToolbar();
            }
        }
        protected virtual PopupGravity PlacementGravityCore {
            get {
                if (HolderType == ToolbarItemsHolderType.Menu)
                    return PopupGravity.TopRight;
                if (IsLeftDocked)
                    return PopupGravity.TopRight;
                if (IsRightDocked)
                    return PopupGravity.TopLeft;
                return PopupGravity.BottomLeft;
            }
        }
        PopupGravity IPopupOwner.PlacementGravity { get { return PlacementGravityCore; } }
        double IPopupOwner.HorizontalOffset { get { return 0; } }
        double IPopupOwner.VerticalOffset { get { return 0; } }
        void IPopupOwner.OpenPopup() {
            OpenDropDownCore();
        }
        IPopup IPopupOwner.Popup { get { return PopupCore; } }
        bool IPopupOwner.IsPopupOpen { get { return IsPopupOpenCore; } }
        void IPopupOwner.ClosePopup() {
            CloseDropDownCore();
        }
        /// <summary>
        /// Only side-docked toolbars with a split arrow align the popup to the arrow border;
        /// otherwise the whole item is used, so an 80 by 24 item gives Rect(0, 0, 80, 24).
        /// </summary>
        protected virtual Avalonia.Rect GetPlacementRectInToolbar() {
            if (LayoutPanel != null && LayoutPanel.DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
                if (IsLeftDocked || IsRightDocked)
                    return LayoutPanel.DropDownArrowBorderBounds;
            }
            return new Avalonia.Rect(0, 0, Bounds.Width, Bounds.Height);
        }
        protected virtual Avalonia.Rect GetPlacementRectInMenu() {
            return new Avalonia.Rect(0, 0, Bounds.Width, Bounds.Height);
        }
        bool IsPopupOpenCore {
            get {
                return PopupCore?.IsPopupOpen == true;
            }
        }
        /// <summary>
        /// With a split arrow, the arrow border gets ":dropdown-open" and the content border gets
        /// ":attached-dropdown-open"; otherwise the single border gets ":dropdown-open". It reads
        /// the live open state, so it must run after that state changes.
        /// </summary>
        protected virtual void UpdatePartsClassesByDropDownState() {
            if (GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowSplitArrow) {
                LayoutPanel?.ElementDropDownArrowBorder?.UpdatePseudoClasses(":dropdown-open", IsPopupOpenCore);
                LayoutPanel?.ElementContentBorder?.UpdatePseudoClasses(":attached-dropdown-open", IsPopupOpenCore);
            } else {
                LayoutPanel?.ElementBorder?.UpdatePseudoClasses(":dropdown-open", IsPopupOpenCore);
            }
        }
        /// <summary>
        /// Does nothing when there is no popup or it is closed.
        /// </summary>
        protected internal void CloseDropDownCore() {
            if (PopupCore == null || !PopupCore.IsPopupOpen)
                return;
            PopupCore.ClosePopup();
            if (Holder != null && Holder.ToolbarDisplayMode == ToolbarDisplayMode.MainMenu)
                _deactivateMainMenuNavigation = true;
        }
        /// <summary>
        /// Inside a menu, repeated activation only opens, so an open submenu stays open; elsewhere
        /// it toggles.
        /// </summary>
        void ProcessDropDownActivation() {
            if (HolderType == ToolbarItemsHolderType.Menu)
                OpenDropDownCore();
            else
                ToggleDropDownVisibility();
        }
        /// <summary>
        /// With a split arrow, a press on the content border does not open the popup here; either
        /// way the base handler still runs.
        /// </summary>
        protected internal override void OnContentBorderPress(Avalonia.Input.PointerEventArgs e) {
            if (PopupCore != null && GetDropDownOpenMode() == DropDownOpenMode.Press && GetDropDownArrowVisibility() != DropDownArrowVisibility.ShowSplitArrow) {
                ProcessDropDownActivation();
            }
            base.OnContentBorderPress(e);
            // The flag may have just been set by the close in ProcessDropDownActivation, so
            // main-menu navigation ends after the press is handled.
            if (_deactivateMainMenuNavigation) {
                Manager?.SelectionManager.DeactivateNavigation();
                _deactivateMainMenuNavigation = false;
            }
        }
        protected internal override void OnClick(EventArgs e) {
            if (PopupCore != null && GetDropDownOpenMode() == DropDownOpenMode.Click && GetDropDownArrowVisibility() != DropDownArrowVisibility.ShowSplitArrow) {
                ProcessDropDownActivation();
            }
            base.OnClick(e);
        }
        /// <summary>
        /// Key tips stay active for items that have a popup, so the tip path can continue into it.
        /// </summary>
        protected override bool ShouldDeactivateKeyTipsOnExecute => PopupCore == null;
        /// <summary>
        /// Opens or toggles whatever the DropDownOpenMode is, and skips the base execution.
        /// </summary>
        protected override void OnKeyboardClick() {
            if (PopupCore != null && GetDropDownArrowVisibility() != DropDownArrowVisibility.ShowSplitArrow) {
                ProcessDropDownActivation();
                return;
            }
            base.OnKeyboardClick();
        }
        /// <summary>
        /// While ribbon navigation is active, a key tip moves navigation into the popup and selects
        /// a child instead of executing the item.
        /// </summary>
        protected override void OnExecuteByKeyTip() {
            if (Ribbon?.IsNavigationActivated == true && PopupCore != null) {
                Ribbon.Navigation.ActivateChildNavigation(this, selectChildItem: true);
                return;
            }
            base.OnExecuteByKeyTip();
        }
        protected override bool CanOpenDropdownOnEnterKey { get => PopupCore != null && GetDropDownArrowVisibility() != DropDownArrowVisibility.ShowSplitArrow; }
        /// <summary>
        /// Example: ShowArrow with the popup open makes notDeactivate true, so it returns false and
        /// navigation stays active; in every other case the base decides.
        /// </summary>
        protected internal override bool GetDeactivateNavigationOnClick() {
            bool notDeactivate = GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowArrow && IsPopupOpenCore;            
            return !notDeactivate && base.GetDeactivateNavigationOnClick();
        }
        protected void ToggleDropDownVisibility() {
            if (IsPopupOpenCore) {
                CloseDropDownCore();
            } else {
                OpenDropDownCore();
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if item is not a ToolbarButtonBaseItem; the copy's
        /// DropDownArrowAlignment is then bound with a PropertySubscriber built from it and this
        /// item.
        /// </summary>
        internal override void AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            var buttonItem = (ToolbarButtonBaseItem)item;
            buttonItem.Bind(DropDownArrowAlignmentProperty, new PropertySubscriber<DropDownArrowAlignment>(buttonItem, this, DropDownArrowAlignmentProperty));
        }
        internal override ToolbarItemSerializationInfo CreateSerializationInfo() {
            return new ToolbarButtonBaseSerializationInfo(this);
        }
    }
}
