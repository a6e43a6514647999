/*
 * Drives the open, hide and close lifecycle of an Avalonia Popup owned by an IPopup, keeping the
 * owner, its PopupManager and the popup's placement, logical parent and child in step. The
 * OpenPopup overloads set placement either from an explicit point and target or from the owner's
 * stored settings. They then raise the cancelable Opening event, make the child transparent, hand
 * the owner to the PopupManager and reveal the child once it may open. Closing flows through the
 * popup's Closed event: HidePopup sets CloseMode to Hide so that event is ignored and owner state
 * is kept, while ClosePopup runs the full teardown. The PopupManager is resolved lazily through
 * the owner's ToolbarManager and cached until Reset.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    public class PopupBehaviorHelper {
        /// <summary>
        /// Passed on to ToolbarManager.FindManager when the manager is resolved; may be null.
        /// </summary>
        readonly Func<ToolbarManager> toolbarManagerFactory;
        /// <summary>
        /// Cache filled by the PopupManager getter and cleared by Reset.
        /// </summary>
        PopupManager popupManager;

        public PopupBehaviorHelper(IPopup owner, Func<ToolbarManager> toolbarManagerFactory = null) {
            Owner = owner;
            // Every open and close of the popup reaches OnPopupOpened and OnPopupClosed through
            // these handlers, whichever code changed the popup's state.
            Owner.Popup.Opened += OnPopupOpened;
            Owner.Popup.Closed += OnPopupClosed;
            EventsOwner = Owner;
            this.toolbarManagerFactory = toolbarManagerFactory;
        }

        /// <summary>
        /// Sender used when raising Opened, Closed, Opening and Closing; it starts as Owner and can
        /// be replaced so handlers see another source object.
        /// </summary>
        protected internal object EventsOwner { get; set; }

        protected virtual void OnPopupOpened(object? sender, EventArgs e) {
            PopupManager?.OnPopupOpen(Owner);
            Owner?.OnOpened();
            Opened?.Invoke(EventsOwner, EventArgs.Empty);
        }

        protected virtual void OnPopupClosed(object? sender, EventArgs e) {
            // A hide leaves the placement target, logical parent link and manager registration in
            // place so the popup can be shown again; only a real close tears them down.
            if(CloseMode == PopupCloseMode.Hide)
                return;
            ClosePopupCore();
        }

        private void ClosePopupCore() {
            if(Owner == null)
                return;
            // Resets the mode so the next Closed event from the popup is not skipped as a hide.
            CloseMode = PopupCloseMode.Close;
            // Detaches the popup from the logical parent it was linked to while opening, before
            // the placement target is cleared.
            if (Owner.PlacementTarget != null) ((ISetLogicalParent)Owner.Popup).SetParent(null!);
            Owner.PlacementTarget = null!;
            PopupManager?.OnPopupClosed(Owner);
            Owner.OnClosed();
            Closed?.Invoke(EventsOwner, EventArgs.Empty);
            Owner.Navigation?.OnOwnerDeactivated();
        }

        protected internal PopupManager PopupManager {
            get {
                return popupManager ?? (popupManager = FindPopupManager());
            }
        }

        protected virtual PopupManager FindPopupManager() {
            // When the owner has no ToolbarManager yet, the lookup tries the placement target,
            // then the parent popup's manager or its placement target, then the owner itself as a
            // control. The first result is stored on the owner, so later lookups skip the search.
            if (Owner.Manager == null) {
                if (Owner.PlacementTarget != null) {
                    Owner.Manager = FindManager(Owner.PlacementTarget);
                }
                else if (Owner.PopupOwner != null) {
                    Owner.Manager = FindManager(Owner.PopupOwner.Manager)
                        ?? FindManager(Owner.PopupOwner.PlacementTarget);
                }
                else if(Owner != null)
                    Owner.Manager = FindManager(Owner as Control);
            }
            return Owner?.Manager?.PopupManager;
        }

        /// <summary>
        /// A null control yields null instead of being passed to the static lookup.
        /// </summary>
        protected ToolbarManager FindManager(Control ownerControl) {
            if (ownerControl == null)
                return null;
            return ToolbarManager.FindManager(ownerControl, toolbarManagerFactory);
        }

        public IPopup Owner { get; }

        public Popup Popup {
            get { return Owner.Popup; }
        }

        public Control PlacementTarget {
            get { return Owner.PlacementTarget; }
        }

        public Control OwnerControl {
            get { return Owner.OwnerControl; }
        }

        protected virtual void InitializePopupForContextMenuMode(Point client,
            PlacementMode mode, PopupAnchor anchor, PopupGravity gravity) {
            Popup.PlacementAnchor = anchor;
            Popup.PlacementTarget = PlacementTarget;
            Popup.Placement = mode;
            // InvalidPoint means no point was given: the popup sits on the target with zero
            // offsets and no placement rect. Otherwise a 1x1 rect at the target's origin is the
            // anchor and the offsets shift it, so client (30, 12) moves the popup by 30 and 12
            // inside the target.
            if (client == InvalidPoint) {
                Popup.HorizontalOffset = 0;
                Popup.VerticalOffset = 0;
                Popup.PlacementRect = null;
            }
            else {
                Popup.HorizontalOffset = client.X;
                Popup.VerticalOffset = client.Y;
                Popup.PlacementRect = new Rect(0, 0, 1, 1);
            }
            Popup.PlacementGravity = gravity;
            SafeSetPopupLogicalParent(OwnerControl);
        }

        void SafeSetPopupLogicalParent(Avalonia.Controls.Control logicalParent) {
            // link parent control to popup to forward resources and styles
            if (Popup.GetLogicalParent() != logicalParent) {
                ((ISetLogicalParent)Popup).SetParent(null!);
                ((ISetLogicalParent)Popup).SetParent(logicalParent);
            }
        }

        /// <summary>
        /// A child still attached to another logical parent is detached first; a child already
        /// under this popup is left alone.
        /// </summary>
        void SafeSetPopupChild(Avalonia.Controls.Control popupChild) {
            if (popupChild is ISetLogicalParent sp && popupChild.GetLogicalParent() != Popup) 
                sp.SetParent(null!);
            Popup.Child = popupChild;
        }

        protected virtual void InitializePopupForOwnerMode() {
            // A top-level owner uses its own placement and links the popup to its owner control,
            // or to the placement target if there is none. A nested popup copies the parent
            // popup's placement and leaves the logical parent unchanged.
            if (Owner.PopupOwner == null) {
                Popup.PlacementAnchor = Owner.PlacementAnchor;
                Popup.PlacementTarget = Owner.PlacementTarget;
                Popup.Placement = Owner.PlacementMode;
                Popup.PlacementRect = Owner.PlacementRect;
                Popup.PlacementGravity = Owner.PlacementGravity;
                SafeSetPopupLogicalParent(Owner.OwnerControl ?? Owner.PlacementTarget);
            }
            else {
                Popup.PlacementAnchor = Owner.PopupOwner.PlacementAnchor;
                Popup.PlacementTarget = Owner.PopupOwner.PlacementTarget;
                Popup.Placement = Owner.PopupOwner.PlacementMode;
                Popup.PlacementRect = Owner.PopupOwner.PlacementRect;
                Popup.PlacementGravity = Owner.PopupOwner.PlacementGravity;
            }
        }

        public event EventHandler? Opened;
        public event CancelEventHandler? Opening;
        public event EventHandler? Closed;
        public event CancelEventHandler? Closing;

        /// <summary>
        /// Returns true only if a Closing handler set Cancel; with no handlers it returns false.
        /// </summary>
        protected internal bool CancelClosing() {
            CancelEventArgs e = new CancelEventArgs();
            Closing?.Invoke(EventsOwner, e);
            return e.Cancel;
        }

        protected internal bool CancelOpening() {
            CancelEventArgs e = new CancelEventArgs();
            Opening?.Invoke(EventsOwner, e);
            return e.Cancel;
        }

        public bool OpenPopup(Avalonia.Controls.Control control,
             Avalonia.Controls.Control placementTarget, PixelPoint screen, 
             PlacementMode mode, 
             PopupAnchor anchor, PopupGravity gravity) {
            if (placementTarget == null)
                return false;
            // The screen point is turned into coordinates relative to the target, so the client
            // overload places the popup at that screen position.
            Point client = placementTarget.PointToClient(screen);
            return OpenPopup(control, placementTarget, client, mode, anchor, gravity);
        }

        public bool OpenPopup(Avalonia.Controls.Control control, 
            Avalonia.Controls.Control placementTarget, Point client,
            PlacementMode mode, 
            PopupAnchor anchor, PopupGravity gravity) {
            
            // Owner state and placement are written before the open and cancel checks, so they
            // change even when the call returns false.
            Owner.OwnerControl = control;
            Owner.PlacementTarget = placementTarget;
            Owner.PopupClientPosition = client;
            InitializePopupForContextMenuMode(client, mode, anchor, gravity);
            // Opening cannot proceed without a manager found through the owner or its targets.
            if (PopupManager == null)
                throw new Exception(ToolbarManager.PopupManagerNotFound);
            if (Owner.Manager == null)
                Owner.Manager = PopupManager.Manager;
            SafeSetPopupChild(Owner.ClientControl);
            // An already open popup or a cancelled Opening ends the call here, before OnOpening
            // and the manager are involved.
            if(Owner.IsPopupOpen || CancelOpening())
                return false;
            Owner.OnOpening();
            // The child stays transparent while the manager opens it and becomes visible only
            // after the CanOpenPopup check, so a popup that is closed again at once never shows
            // its content.
            HidePopupChild();
            PopupManager.OpenPopup(Owner);
            // PopupManager.OpenPopup can leave CanOpenPopup false; the popup is then closed again
            // and the call reports failure.
            if (Owner.CanOpenPopup == false) {
                Popup.Close();
                return false;
            }
            ShowPopupChild();
            Popup.Child?.Focus();
            return true;
        }

        /// <summary>
        /// The target serves as both owner control and placement target, anchored to its bounds
        /// with no placement rect; offsets and gravity keep their earlier values.
        /// </summary>
        public bool OpenPopup(Avalonia.Controls.Control placementTarget, PlacementMode placement,
            PopupAnchor anchor) {
            Owner.OwnerControl = placementTarget;
            Owner.PlacementTarget = placementTarget!;
            Popup.PlacementTarget = placementTarget!;
            Popup.Placement = placement;
            Popup.PlacementAnchor = anchor;
            Popup.PlacementRect = null;
            SafeSetPopupLogicalParent(OwnerControl);
            if (PopupManager == null)
                throw new Exception(ToolbarManager.PopupManagerNotFound);
            if (Owner.Manager == null)
                Owner.Manager = PopupManager.Manager;
            SafeSetPopupChild(Owner.ClientControl);
            if(Owner.IsPopupOpen || CancelOpening())
                return false;
            Owner.OnOpening();
            HidePopupChild();
            PopupManager.OpenPopup(Owner);
            if (Owner.CanOpenPopup == false) {
                Popup.Close();
                return false;
            }
            ShowPopupChild();
            Popup.Child?.Focus();
            return true;
        }

        /// <summary>
        /// Opens with placement stored on the owner. Unlike the other overloads, the open and
        /// cancel checks run before placement is touched, and focus goes through Owner.FocusContent
        /// rather than the child.
        /// </summary>
        public void OpenPopup() {
            if (PopupManager == null)
                throw new Exception(ToolbarManager.PopupManagerNotFound);
            if(Owner.IsPopupOpen || CancelOpening())
                return;
            Owner.OnOpening();
            if (Owner != null)
                InitializePopupForOwnerMode();
            else
                InitializePopupForContextMenuMode(new Point(0, 0), PlacementMode.Pointer,
                    PopupAnchor.TopLeft, PopupGravity.BottomRight);
            if (Owner != null) {
                SafeSetPopupChild(Owner.ClientControl);
                HidePopupChild();
                PopupManager.OpenPopup(Owner);
                if (!Owner.CanOpenPopup) {
                    Popup.Close();
                    return;
                }
                ShowPopupChild();
                Owner.FocusContent();
            }
        }

        private void HidePopupChild() {
            if(Popup.Child != null)
                Popup.Child.Opacity = 0;
        }

        private void ShowPopupChild() {
            void ShowPopupChildCore() {
                if (Popup.Child != null)
                    Popup.Child.Opacity = 1;
            }

            // Only the overlay host defers restoring opacity to a later dispatcher pass; other
            // hosts get it immediately.
            if (Popup.GetPopupHost() is OverlayPopupHost) {
                // HACK: Waiting for the content to be rendered
                Avalonia.Threading.Dispatcher.UIThread.Post(ShowPopupChildCore);
            }
            else {
                ShowPopupChildCore();
            }
        }

        /// <summary>
        /// Hide means the popup's next Closed event is ignored and the owner keeps its state; Close
        /// means that event triggers the full teardown.
        /// </summary>
        internal PopupCloseMode CloseMode { get; private set; }

        public void HidePopup() {
            if(Owner.IsPopupOpen == false)
                return;
            if(CancelClosing())
                return;
            CloseMode = PopupCloseMode.Hide;
            // Clearing IsOpen makes the popup raise Closed, which OnPopupClosed ignores while
            // CloseMode is Hide, so no Closed event reaches subscribers here.
            Popup.IsOpen = false;
        }

        public void ClosePopup() {
            // While the manager freezes popups, nothing closes, whether the popup is open or
            // hidden.
            if(PopupManager.FreezePopups)
                return;
            // A hidden popup is already closed and its Closed event has passed, so the deferred
            // teardown runs directly without asking Closing handlers.
            if(CloseMode == PopupCloseMode.Hide && Owner.IsPopupOpen == false) {
                ClosePopupCore();
            }
            else {
                if (Owner.IsPopupOpen == false)
                    return;
                if (CancelClosing())
                    return;
                CloseMode = PopupCloseMode.Close;
                // The manager closes this owner's child popups first; clearing IsOpen then raises
                // Closed, and OnPopupClosed runs the full teardown.
                PopupManager?.CloseChildTree(Owner);
                Popup.IsOpen = false;
            }
        }

        protected internal PopupRoot PopupRoot {
            get {
                // Returns null when there is no child, or when the host is not a PopupRoot, such
                // as an overlay host.
                if (Popup == null || Popup.Child == null)
                    return null;
                return Popup.GetPopupHost() as PopupRoot;
            }
        }

        /// <summary>
        /// Sentinel compared by value in InitializePopupForContextMenuMode; each call builds a new
        /// Point, but equality is by coordinates.
        /// </summary>
        internal static Point InvalidPoint {
            get {
                return new Point(-10000, -10000);
            }
        }

        /// <summary>
        /// Drops only the cached PopupManager. The next access runs FindPopupManager again, which
        /// still reuses Owner.Manager if it is set.
        /// </summary>
        internal void Reset() {
            popupManager = null;
        }
    }
}
