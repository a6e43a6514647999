/*
 * Hosts ribbon popup content in a templated control that implements IPopup by passing open, hide,
 * close and the four lifecycle events to a PopupBehaviorHelper. Keyboard navigation comes from the
 * Child when it implements INavigatable, and a tunneling key handler forwards navigation keys to
 * it before any descendant sees the event. The Popup and the helper are each created on first
 * access, and the OnOpening, OnOpened and OnClosed hooks do nothing here.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using PopupPositioning = Avalonia.Controls.Primitives.PopupPositioning;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public class RibbonPopupControl : TemplatedControl, IPopup {
        public static readonly StyledProperty<Thickness> ShadowMarginProperty = AvaloniaProperty.Register<RibbonPopupControl, Thickness>(nameof(ShadowMargin));
        public static readonly StyledProperty<Point> ShadowOffsetProperty = AvaloniaProperty.Register<RibbonPopupControl, Point>(nameof(ShadowOffset));

        public static readonly DirectProperty<RibbonPopupControl, Control> ChildProperty = 
            AvaloniaProperty.RegisterDirect<RibbonPopupControl, Control>(nameof(Child),
                o => o.Child, (o, v) => o.Child = v);

        /// <summary>
        /// Clipping keeps content inside the popup bounds, and Focusable defaults to true so the
        /// control itself can take keyboard focus.
        /// </summary>
        static RibbonPopupControl() {
            ClipToBoundsProperty.OverrideDefaultValue<RibbonPopupControl>(true);
            FocusableProperty.OverrideDefaultValue<RibbonPopupControl>(true);
        }
        private Control mChild;
        private Popup popup;
        private PopupBehaviorHelper helper;
        /// <summary>
        /// The handler is registered for the tunnel phase, so it runs on this control before the
        /// key reaches the focused child; the final false means already handled events are skipped.
        /// </summary>
        public RibbonPopupControl() {
            AddHandler(KeyDownEvent, PreviewKeyDown, Avalonia.Interactivity.RoutingStrategies.Tunnel, false);
        }
        /// <summary>
        /// Forwards a key to the child's navigation only when three checks pass; otherwise the
        /// event continues its normal route untouched.
        /// </summary>
        void PreviewKeyDown(object sender, Avalonia.Input.KeyEventArgs e) {
            // Null when Child is not an INavigatable, which turns key forwarding off entirely.
            NavigationBase nav = ((IPopup)this).Navigation;
            if (nav == null)
                return;
            var selection = nav.SelectionManager;
            // An item that claims the key for itself, such as an editor, gets it first and
            // navigation is skipped.
            if(selection?.SelectedItem?.CanProcessKey(e) == true) {
                return;
            }
            // Only forwards when this navigation's owner is the one currently active, so keys
            // meant for another navigation level are left alone.
            if (selection?.ActiveNavigatable != nav.Owner) {
                return;
            }
            if (nav.IsNavigationKey(e))
                nav.OnKeyDown(e);
        }
        [Avalonia.Metadata.Content]
        public Control Child {
            get { return mChild; }
            set { SetAndRaise(ChildProperty, ref mChild, value); }
        }
        /// <summary>
        /// Built lazily, so reading IPopup.IsPopupOpen before any open also creates an empty Popup
        /// and reports false.
        /// </summary>
        protected Popup Popup {
            get {
                if (popup == null)
                    popup = new Popup();
                return popup;
            }
        }
        public Point ShadowOffset {
            get { return GetValue(ShadowOffsetProperty); }
            set { SetValue(ShadowOffsetProperty, value); }
        }

        public Thickness ShadowMargin {
            get { return GetValue(ShadowMarginProperty); }
            set { SetValue(ShadowMarginProperty, value); }
        }

        void IPopup.ClosePopup() {
            Helper.ClosePopup();
        }
        void IPopup.HidePopup() {
            Helper.HidePopup();
        }
        void IPopup.OpenPopup() {
            Helper.OpenPopup();
        }
        /// <summary>
        /// Created on first use with this control as the client and null as the second argument;
        /// subscribing to any of the events below also creates it.
        /// </summary>
        protected PopupBehaviorHelper Helper {
            get {
                if (helper == null)
                    helper = new PopupBehaviorHelper(this, null);
                return helper;
            }
        }
        bool IPopup.OpenPopup(Control control, Control placementTarget, Point pt,
            PlacementMode mode,
            PopupPositioning.PopupAnchor anchor,
            PopupPositioning.PopupGravity gravity) {
            return Helper.OpenPopup(control, placementTarget, pt, mode, anchor, gravity);
        }
        void IPopup.OnClosed() {
        }
        void IPopup.OnOpened() {
        }
        IPopupOwner IPopup.PopupOwner { get; set; }
        Popup IPopup.Popup { get { return Popup; } }
        Control IPopup.OwnerControl { get; set; }
        Control IPopup.ClientControl { get { return this; } }
        /// <summary>
        /// The four events are pass-throughs to the helper's events, so handlers are stored on the
        /// helper and not on this control.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler Opening {
            add { Helper.Opening += value; }
            remove { Helper.Opening -= value; }
        }
        public event EventHandler Closed {
            add { Helper.Closed += value; }
            remove { Helper.Closed -= value; }
        }
        public event EventHandler Opened {
            add { Helper.Opened += value; }
            remove { Helper.Opened -= value; }
        }
        public event System.ComponentModel.CancelEventHandler Closing {
            add { Helper.Closing += value; }
            remove { Helper.Closing -= value; }
        }
        bool IPopup.IsPopupOpen { get { return Popup.IsOpen; } }
        ToolbarManager IPopup.Manager { get; set; }
        bool IPopup.CanOpenPopup { get { return true; } }
        bool IPopup.ClosePopupOnPointerLeave { get { return false; } }
        /// <summary>
        /// Read on every key press, so swapping Child changes the navigation used without any extra
        /// setup.
        /// </summary>
        NavigationBase IPopup.Navigation { get { return (this.Child as INavigatable)?.Navigation; } }
        Point IPopup.ShadowOffset { get { return this.ShadowOffset; } }
        Point IPopup.PopupClientPosition { get; set; }
        void IPopup.ForceApplyStyling() {
            this.ApplyStyling();
        }
        void IPopup.FocusContent() {
            Child?.Focus();
        }
        void IPopup.OnOpening() {
        }

        /// <summary>
        /// These placement settings are plain auto-properties with no change notification, so
        /// styles or bindings cannot target them the way they target the styled properties above.
        /// </summary>
        public Control PlacementTarget {
            get; set;
        }
        public PlacementMode PlacementMode { get; set; }
        public Rect? PlacementRect { get; set; }
        public PopupPositioning.PopupGravity PlacementGravity { get; set; }
        public PopupPositioning.PopupAnchor PlacementAnchor { get; set; }
    }
}
