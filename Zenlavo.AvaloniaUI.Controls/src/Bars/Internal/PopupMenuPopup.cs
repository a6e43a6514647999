/*
 * Popup for a PopupMenu; OwnerMenu casts the base owner back to that menu type.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class PopupMenuPopup : PopupBasePopup {
        public PopupMenuPopup(PopupMenu ownerPopup)
            : base(ownerPopup) {
        }
        public PopupMenu OwnerMenu {
            get { return (PopupMenu)OwnerPopup; }
        }
    }
}
