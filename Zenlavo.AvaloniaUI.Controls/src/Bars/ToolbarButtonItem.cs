/*
 * Gives a toolbar button an optional drop-down control, which serves as the popup the base class
 * opens and closes when it implements IPopup. IsPopupOpen and the popup stay in step in both
 * directions: the popup's open and close callbacks set the property, and setting the property
 * opens or closes the popup when the two differ. Replacing the drop-down control detaches the old
 * popup's logical parent and manager, attaches the new one, and invalidates layout. Default open
 * mode and arrow visibility are resolved at query time rather than stored.
 */
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Controls;
using System;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarButtonItem : ToolbarButtonBaseItem {
        public static readonly DirectProperty<ToolbarButtonItem, Object> DropDownControlProperty;
        public static readonly DirectProperty<ToolbarButtonItem, DropDownArrowVisibility> DropDownArrowVisibilityProperty;
        public static readonly DirectProperty<ToolbarButtonItem, DropDownOpenMode> DropDownOpenModeProperty;
        public static readonly DirectProperty<ToolbarButtonItem, Boolean> IsPopupOpenProperty;
        bool isPopupOpen;
        DropDownOpenMode dropDownOpenMode;
        Object dropDownControl;
        DropDownArrowVisibility dropDownArrowVisibility;
        /// <summary>
        /// IsPopupOpen binds two-way by default, so popup state set here flows back to a bound
        /// source. Changing the drop-down control, the inherited arrow alignment or the arrow
        /// visibility remeasures the item.
        /// </summary>
        static ToolbarButtonItem() {
            DropDownControlProperty = AvaloniaProperty.RegisterDirect<ToolbarButtonItem, Object>(nameof(DropDownControl),
                o => o.DropDownControl, (o, value) => o.DropDownControl = value);
            DropDownArrowVisibilityProperty = AvaloniaProperty.RegisterDirect<ToolbarButtonItem, DropDownArrowVisibility>(nameof(DropDownArrowVisibility),
                o => o.DropDownArrowVisibility, (o, value) => o.DropDownArrowVisibility = value, DropDownArrowVisibility.Default);
            DropDownOpenModeProperty = AvaloniaProperty.RegisterDirect<ToolbarButtonItem, DropDownOpenMode>(
            nameof(DropDownOpenMode),
                o => o.DropDownOpenMode, (o, value) => o.DropDownOpenMode = value, DropDownOpenMode.Default);
            IsPopupOpenProperty = AvaloniaProperty.RegisterDirect<ToolbarButtonItem, bool>(
                nameof(IsPopupOpen),
                o => o.IsPopupOpen,
                (o, v) => o.IsPopupOpen = v,
                false,
                defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
            Layoutable.AffectsMeasure<ToolbarButtonItem>(DropDownControlProperty, DropDownArrowAlignmentProperty, DropDownArrowVisibilityProperty);
        }
        public bool IsPopupOpen {
            get => isPopupOpen;
            set => SetAndRaise(IsPopupOpenProperty, ref isPopupOpen, value);
        }
        public DropDownOpenMode DropDownOpenMode {
            get { return dropDownOpenMode; }
            set { SetAndRaise(DropDownOpenModeProperty, ref dropDownOpenMode, value); }
        }
        public Object DropDownControl {
            get { return dropDownControl; }
            set { SetAndRaise(DropDownControlProperty, ref dropDownControl, value); }
        }
        /// <summary>
        /// The old DropDownControl value is passed on so the previous popup can still be detached
        /// after the field already holds the new one.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == DropDownControlProperty)
                OnDropDownControlChanged(change.GetOldValue<Object>());
            if (change.Property == IsPopupOpenProperty)
                OnIsPopupOpenChanged();
        }
        /// <summary>
        /// Setting IsPopupOpen here runs OnIsPopupOpenChanged, which acts only if
        /// PopupCore.IsPopupOpen differs from the new value.
        /// </summary>
        protected override void OnPopupOpenedCore() {
            base.OnPopupOpenedCore();
            IsPopupOpen = true;
        }
        protected override void OnPopupClosedCore() {
            base.OnPopupClosedCore();
            IsPopupOpen = false;
        }
        /// <summary>
        /// Does nothing without an IPopup drop-down control or when the popup already has the
        /// requested state, e.g. setting true on an open popup.
        /// </summary>
        void OnIsPopupOpenChanged() {
            if (PopupCore == null)
                return;
            if (IsPopupOpen == PopupCore.IsPopupOpen)
                return;
            if (IsPopupOpen)
                OpenDropDown();
            else CloseDropDown();
        }
        /// <summary>
        /// A drop-down control that is not an IPopup yields null, which turns off every popup
        /// toggle in this class.
        /// </summary>
        protected internal override IPopup PopupCore => DropDownControl as IPopup;
        /// <summary>
        /// Default resolves to Press, so Default gives Press while Click stays Click.
        /// </summary>
        protected internal override DropDownOpenMode GetDropDownOpenMode() {
            return DropDownOpenMode != DropDownOpenMode.Default ?
                DropDownOpenMode : DropDownOpenMode.Press;
        }
        /// <summary>
        /// The old popup loses its logical parent and manager before the new one gets them, so at
        /// most one popup is attached to this item.
        /// </summary>
        protected virtual void OnDropDownControlChanged(object oldValue) {
            IPopup popup = oldValue as IPopup;
            if (popup != null) {
                ClearPopupLogicalParent(popup);
                popup.Manager = null;
            }
            SetPopupLogicalParent(DropDownControl as IPopup);
            UpdateDropDownControlManager();
            InvalidateLayoutPanel();
        }
        /// <summary>
        /// The logical parent is set again before each open attempt, and the base class still
        /// decides whether opening proceeds.
        /// </summary>
        protected override bool OnBeforeOpenPopup() {
            SetPopupLogicalParent(DropDownControl as IPopup);
            return base.OnBeforeOpenPopup();
        }
        protected virtual void UpdateDropDownControlManager() {
            if (PopupCore != null)
                PopupCore.Manager = Manager;
        }
        protected override void RestoreDropDownControlLogicalParent() {
            base.RestoreDropDownControlLogicalParent();
        }
        /// <summary>
        /// Keeps the popup's manager equal to this item's manager whenever the item moves to
        /// another manager.
        /// </summary>
        protected override void OnManagerChanged(ToolbarManager prev) {
            base.OnManagerChanged(prev);
            UpdateDropDownControlManager();
        }
        public DropDownArrowVisibility DropDownArrowVisibility {
            get { return dropDownArrowVisibility; }
            set {
                // The old value is captured first so OnDropDownArrowVisibilityChanged runs only on
                // a real change.
                DropDownArrowVisibility oldValue = DropDownArrowVisibility;
                SetAndRaise(DropDownArrowVisibilityProperty, ref dropDownArrowVisibility, value);
                if (oldValue != DropDownArrowVisibility)
                    OnDropDownArrowVisibilityChanged();
            }
        }
        protected virtual void OnDropDownArrowVisibilityChanged() {
            InvalidateLayoutPanel();
        }
        /// <summary>
        /// Default becomes ShowSplitArrow when a drop-down control exists and Hide otherwise;
        /// explicit values are returned unchanged.
        /// </summary>
        protected internal override DropDownArrowVisibility GetDropDownArrowVisibility() {
            if (DropDownArrowVisibility == DropDownArrowVisibility.Default)
                return DropDownControl != null ?
                    DropDownArrowVisibility.ShowSplitArrow : DropDownArrowVisibility.Hide;
            return DropDownArrowVisibility;
        }
        public event EventHandler DropDownPress;
        /// <summary>
        /// Toggles only with a popup, Press mode and a split arrow. DropDownPress is raised on
        /// every border press, whether or not the popup toggled.
        /// </summary>
        protected internal override void OnDropDownBorderPress(PointerEventArgs e) {
            base.OnDropDownBorderPress(e);
            if (PopupCore != null && GetDropDownOpenMode() == DropDownOpenMode.Press && GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowSplitArrow)
                ToggleDropDownVisibility();
            if (DropDownPress != null)
                DropDownPress(this, EventArgs.Empty);
        }
        /// <summary>
        /// The Click-mode counterpart of the border press; the toggle happens before the base
        /// handling runs.
        /// </summary>
        protected internal override void OnDropDownClick() {
            if (PopupCore != null && GetDropDownOpenMode() == DropDownOpenMode.Click && GetDropDownArrowVisibility() == DropDownArrowVisibility.ShowSplitArrow)
                ToggleDropDownVisibility();
            base.OnDropDownClick();
        }
        /// <summary>
        /// The cast throws if item is not a ToolbarButtonItem. Each PropertySubscriber binds one of
        /// item's drop-down properties to the same property on this item.
        /// </summary>
        internal override void AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            ToolbarButtonItem item2 = (ToolbarButtonItem)item;
            item2.Bind(DropDownArrowVisibilityProperty, new PropertySubscriber<DropDownArrowVisibility>(item2, this, DropDownArrowVisibilityProperty));
            item2.Bind(DropDownOpenModeProperty, new PropertySubscriber<DropDownOpenMode>(item2, this, DropDownOpenModeProperty));
            item2.Bind(DropDownControlProperty, new PropertySubscriber<object>(item2, this, DropDownControlProperty));
        }
    }
}
