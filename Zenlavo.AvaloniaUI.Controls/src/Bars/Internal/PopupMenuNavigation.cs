/*
 * Keyboard navigation for a PopupMenu works only while the popup is open. Up and Down step through
 * items, and Right opens a child submenu or else closes the popup and returns to the root
 * navigation. Left and Escape close the popup and restore the parent's selection.
 */
using Avalonia;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class PopupMenuNavigation : PopupNavigationBase {
        public PopupMenuNavigation(INavigatable owner) : base(owner) {
        }
        protected override bool IsActivateChildNavigationKey(KeyEventArgs e) {
            return e.Key == Avalonia.Input.Key.Right;
        }
        protected internal override bool AllowProcessKeyAfterCloseChildNavigation {
            get { return false; }
        }
        protected PopupMenu PopupMenu {
            get { return (PopupMenu)Owner; }
        }
        protected IPopup Popup {
            get { return PopupMenu; }
        }
        protected internal override void OnOwnerDeactivated() {
            // The shared selection is cleared only when it still points into this menu, so a
            // selection that has already moved elsewhere is kept.
            if(SelectionManager?.SelectedItem?.Navigatable == Owner) {
                SelectionManager.ActiveNavigatable = null;
                SelectionManager.SelectedItem = null;
            }
        }
        protected override void OnEscape(KeyEventArgs e) {
            PopupMenu.ClosePopup();
            var pn = ParentNavigation;
            if(pn != null) {
                // Turning off AutoOpenMenuItems stops the parent from reopening menus as its
                // selection moves. Making the popup's owner item the parent's active item returns
                // focus to the item that opened this menu.
                pn.AutoOpenMenuItems = false;
                var popupOwner = ((IPopup)PopupMenu).PopupOwner as INavigationItem;
                if(popupOwner != null) {
                    if(pn.SelectionManager != null)
                        pn.SelectionManager.FocusNavigatable = true;
                    pn.ActiveItem = popupOwner;
                }
                pn.RestoreSelection();
                e.Handled = true;
            }
            else {
                // With no parent navigation, Escape ends navigation entirely.
                DeactivateNavigation(true);
                e.Handled = true;
            }
        }
        public override void OnKeyDownCore(KeyEventArgs e) {
            // Keys that arrive after the popup has closed are left unhandled.
            if(Popup.IsPopupOpen == false) return;
            // Up and Down map to NavigateHorizontal with steps of -1 and +1 through the item list.
            if(e.Key == Avalonia.Input.Key.Up) {
                NavigateHorizontal(-1);
                e.Handled = true;
                return;
            }
            if(e.Key == Avalonia.Input.Key.Down) {
                NavigateHorizontal(1);
                e.Handled = true;
                return;
            }
            if(e.Key == Avalonia.Input.Key.Left) {
                OnLeftKey(e);
                e.Handled = true;
                return;
            }
            if(e.Key == Avalonia.Input.Key.Right) {
                OnRightKey(e);
                e.Handled = true;
                return;
            }
            base.OnKeyDownCore(e);
        }
        protected NavigationBase GetRootNavigation() {
            // Follows ParentNavigation links to the top, and returns this when there is no parent.
            var rootNavigation = this as NavigationBase;
            while(rootNavigation.ParentNavigation != null)
                rootNavigation = rootNavigation.ParentNavigation;
            return rootNavigation;
        }
        protected virtual void OnRightKey(KeyEventArgs e) {
            // If Right opened a submenu, nothing else happens. Otherwise the popup closes and the
            // root restores its selection. A root whose AllowProcessKeyAfterCloseChildNavigation
            // is true, such as a horizontal toolbar, then handles the same Right key and moves to
            // its next item.
            if(ActivateChildNavigation(true)) {
                return;
            }
            CheckActivateFocusable();
            Popup.ClosePopup();
            var rootNavigation = GetRootNavigation();
            if(rootNavigation != null) {
                rootNavigation.RestoreSelection();
                if(rootNavigation != null && rootNavigation.AllowProcessKeyAfterCloseChildNavigation) {
                    rootNavigation.OnKeyDownCore(e);
                }
            }
        }
        protected virtual void OnLeftKey(KeyEventArgs e) {
            Popup.ClosePopup();
            if(ParentNavigation != null) {
                // Left goes up only one level, and the parent receives the key through OnKeyDown
                // rather than OnKeyDownCore.
                ParentNavigation.RestoreSelection();
                if(ParentNavigation.AllowProcessKeyAfterCloseChildNavigation) {
                    ParentNavigation.OnKeyDown(e);
                }
            }
        }
    }
}
