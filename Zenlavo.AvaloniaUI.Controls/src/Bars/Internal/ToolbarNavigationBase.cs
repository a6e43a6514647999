/*
 * Base keyboard navigation for a Toolbar. Enter opens a dropdown only on items that allow it, and
 * menu items open automatically only in MainMenu display mode. The root toolbar handles a key
 * again after a child popup navigation closes. Escape first closes any open popup, and only an
 * Escape with no popup open ends navigation.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public abstract class ToolbarNavigationBase : NavigationBase {
        protected Toolbar Toolbar { get; private set; }
        public ToolbarNavigationBase(Toolbar owner) : base(owner) {
            Toolbar = owner;
        }
        protected bool ActiveItemCanOpenDropdown() {
            var item = GetActiveItem();
            return item != null && item.CanOpenDropdownOnEnterKey;
        }
        protected override bool AllowNavigateThroughNavigatable {
            get { return true; }
        }
        protected internal override bool DefaultAutoOpenMenuItems {
            get { return Toolbar.DisplayMode == ToolbarDisplayMode.MainMenu; }
        }
        protected internal override bool AllowProcessKeyAfterCloseChildNavigation {
            get { return true; } 
        }
        protected override void OnEscape(KeyEventArgs e) {
            var popupOwner = GetOpenedPopupOwner();
            if(popupOwner != null) {
                popupOwner.ClosePopup();
                // Closing with Escape also stops menus from opening automatically as the selection
                // moves.
                AutoOpenMenuItems = false;
                e.Handled = true;
            }
            else {
                DeactivateNavigation(true);
                e.Handled = true;
            }
        }
        protected IPopupOwner GetOpenedPopupOwner() {
            // Returns the first item, in index order, whose popup is open, or null if none is.
            for(var i = 0; i < Toolbar.ItemCount; i++) {
                var popupOwner = Toolbar.ToolbarControl.GetItem(i) as IPopupOwner;
                if(popupOwner != null && popupOwner.IsPopupOpen) {
                    return popupOwner;
                }
            }
            return null;
        }
    }
}
