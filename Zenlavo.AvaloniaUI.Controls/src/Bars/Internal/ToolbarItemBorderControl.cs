/*
 * A toolbar item border that tracks its own hover and press state and turns pointer input into
 * clicks or drags. Class handlers added in the static constructor send pointer enter and exit
 * through CanHighlightItem, which asks StateProvider whether highlighting is allowed. Allowed
 * enters and exits write InputElement's private "_isPointerOver" field through PropertyHelper and
 * raise IsPointerOverProperty. State changes are mirrored as pseudo-classes onto this control,
 * onto Content and, for hover, onto AttachedBorder. A press inside the control followed by a
 * left-button release inside raises Click. Moving far enough while pressed, with customization
 * allowed, hands the gesture to OwnerItem as a drag.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    [PseudoClasses(":pointerover", ClassAttachedPointerOver, ClassPressed, ClassDropDownOpen, ClassAttachedDropDownOpen)]
    public class ToolbarItemBorderControl : TemplatedControl {
        /// <summary>
        /// Set on AttachedBorder, not on this control, so a paired border can show that its partner
        /// is hovered.
        /// </summary>
        internal const string ClassAttachedPointerOver = ":attached-pointerover";
        internal const string ClassPressed = ":pressed";
        internal const string ClassDropDownOpen = ":dropdown-open";
        internal const string ClassAttachedDropDownOpen = ":attached-dropdown-open";
        static ToolbarItemBorderControl() {
            // Every instance gets these handlers, so OnPointerEnterCore and OnPointerLeaveCore run
            // for each enter and exit even when highlighting is blocked; they then decide whether
            // to act.
            InputElement.PointerEnteredEvent.AddClassHandler<ToolbarItemBorderControl>((x, e) => x.OnPointerEnterCore(e));
            InputElement.PointerExitedEvent.AddClassHandler<ToolbarItemBorderControl>((x, e) => x.OnPointerLeaveCore(e));
            // Registers InputElement's "_isPointerOver" field with PropertyHelper ahead of the
            // SetField calls below that write it by name.
            PropertyHelper.RegisterField(typeof(InputElement), "_isPointerOver");
        }
        internal ToolbarItem OwnerItem { get; set; }
        /// <summary>
        /// Hit-tests at the pointer position in this control's coordinates; true only when a hit
        /// visual is this control or one of its visual descendants, so a point covered by some
        /// other control does not count.
        /// </summary>
        protected bool IsCursorInside(PointerReleasedEventArgs e) {
            return this.GetVisualsAt(e.GetPosition(this)).Any(c => c == this || this.IsVisualAncestorOf(c));
        }
        protected bool IsCursorInside(PointerPressedEventArgs e) {
            return this.GetVisualsAt(e.GetPosition(this)).Any(c => c == this || this.IsVisualAncestorOf(c));
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            // When hover turns on while highlighting is blocked, the field is forced back to false
            // and base handling is skipped, so the change never reaches the rest of the property
            // pipeline.
            if(change.Property == IsPointerOverProperty && !CanHighlightItem() && IsPointerOver) {
                PropertyHelper.SetField(this, "_isPointerOver", false);
                return;
            }
            base.OnPropertyChanged(change);
        }
        public IBorderStateProvider StateProvider { get; set; }
        protected virtual bool CanHighlightItem() {
            // With no provider, highlighting is always allowed.
            return StateProvider == null || StateProvider.CanHighlight();
        }
        bool isPointerOver;
        /// <summary>
        /// A blocked enter returns before anything is set, so neither the hover state nor
        /// OnPointerEntered is touched.
        /// </summary>
        protected virtual void OnPointerEnterCore(PointerEventArgs e) {
            if(!CanHighlightItem())
                return;
            PropertyHelper.SetField(this, "_isPointerOver", true);
            SetAndRaise(IsPointerOverProperty, ref isPointerOver, true);
            OnPointerEntered(e);
        }
        /// <summary>
        /// A blocked exit is ignored in the same way, so the hover state keeps its last value.
        /// </summary>
        protected virtual void OnPointerLeaveCore(PointerEventArgs e) {
            if(!CanHighlightItem())
                return;
            PropertyHelper.SetField(this, "_isPointerOver", false);
            SetAndRaise(IsPointerOverProperty, ref isPointerOver, false);
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            // A click needs all three: the press started on this control, it was a left-button
            // press, and the release point is still inside. IsPressed is cleared afterwards in
            // every case, so releasing outside cancels the press.
            if(IsPressed && e.InitialPressMouseButton == MouseButton.Left && IsCursorInside(e))
                OnClick(e);
            IsPressed = false;
        }
        /// <summary>
        /// Press point in this control's coordinates. It is the origin for the drag threshold and
        /// becomes OwnerItem.DragOffset when a drag starts.
        /// </summary>
        Point _lastPointerPressed;
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            // Presses that land outside leave IsPressed and the stored point unchanged. Any button
            // can start a press; only the release checks for the left button.
            if(IsCursorInside(e)) {
                _lastPointerPressed = e.GetPosition(this);
                IsPressed = true;
            }
        }
        protected virtual void OnClick(PointerReleasedEventArgs e) {
            // A disabled control swallows the click, and handlers always get EventArgs.Empty.
            if(!IsEffectivelyEnabled)
                return;
            Click?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler Click;
        bool isPressed;
        public bool IsPressed {
            get { return isPressed; }
            protected set {
                // OnIsPressedChanged runs only on a real change, so repeated assignments do not
                // touch pseudo-classes again.
                if(IsPressed == value)
                    return;
                isPressed = value;
                OnIsPressedChanged();
            }
        }
        protected virtual void OnIsPressedChanged() {
            UpdatePseudoClasses(ClassPressed, IsPressed);
        }
        /// <summary>
        /// Mirrors the pseudo-class onto the hosted content so its styles can
        /// follow the border state.
        /// </summary>
        protected internal void UpdatePseudoClasses(string name, bool value) {
            // When Content is null, only this control's own classes change.
            PseudoClasses?.Set(name, value);
            if (Content != null)
                ((IPseudoClasses)Content.Classes).Set(name, value);
        }
        protected override void OnPointerEntered(PointerEventArgs e) {
            base.OnPointerEntered(e);
            // In customization mode, hover is shown as off and AttachedBorder is left alone.
            if(OwnerItem?.Manager != null && OwnerItem.Manager.CustomizationMode) {
                UpdatePseudoClasses(":pointerover", false);
                return;
            }
            // Reads IsPointerOver as it stands now, so the partner border follows this control's
            // hover on and off.
            AttachedBorder?.UpdatePseudoClasses(ClassAttachedPointerOver, IsPointerOver);
            UpdatePseudoClasses(":pointerover", IsPointerOver);
        }
        protected override void OnPointerExited(PointerEventArgs e) {
            base.OnPointerExited(e);
            AttachedBorder?.UpdatePseudoClasses(ClassAttachedPointerOver, IsPointerOver);
            UpdatePseudoClasses(":pointerover", IsPointerOver);
        }
        /// <summary>
        /// Only the :pointerover class is removed; IsPointerOver and the partner's attached class
        /// keep their values.
        /// </summary>
        internal void ClearHighlight() {
            UpdatePseudoClasses(":pointerover", false);
        }
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // An OwnerItem assigned beforehand is kept; the visual-tree search runs only when none
            // was set.
            if(OwnerItem == null)
                OwnerItem = VisualTreeHelper.FindVisualParent<ToolbarItem>(this, null);
        }
        protected double MinDragDelta {
            get { return 10; }
        }
        protected override void OnPointerMoved(PointerEventArgs e) {
            base.OnPointerMoved(e);
            // Each axis is checked on its own, not the straight-line distance. For example, a
            // press at (5,5) and a move to (12,16) give a delta of (7,11); Y reaches 10, so a drag
            // starts. IsPressed is cleared first, so the later release raises no Click.
            if(IsPressed && OwnerItem != null && GetAllowCustomization(e)) {
                var delta = e.GetPosition(this) - _lastPointerPressed;
                if(Math.Abs(delta.X) >= MinDragDelta || Math.Abs(delta.Y) >= MinDragDelta) {
                    IsPressed = false;
                    OwnerItem.DragOffset = _lastPointerPressed;
                    OwnerItem.StartDrag();
                }
            }
        }
        /// <summary>
        /// A visible customization window allows dragging without any modifier. Otherwise Alt must
        /// be held and the item must allow dragging.
        /// </summary>
        bool GetAllowCustomization(PointerEventArgs e) {
            if(OwnerItem == null || OwnerItem.Manager == null)
                return false;
            if(OwnerItem.Manager.CustomizationWindow != null && OwnerItem.Manager.CustomizationWindow.IsVisible)
                return true;
            return e.KeyModifiers.HasFlag(KeyModifiers.Alt) && OwnerItem.AllowDrag;
        }
        public ToolbarItemBorderControl AttachedBorder { get; set; }
        /// <summary>
        /// Reflects the last mirrored :pointerover class, which customization mode and
        /// ClearHighlight can turn off while IsPointerOver stays true.
        /// </summary>
        public bool IsHovered { get { return Classes.Contains(":pointerover"); } }
        public Control Content { get; set; }
    }
}
