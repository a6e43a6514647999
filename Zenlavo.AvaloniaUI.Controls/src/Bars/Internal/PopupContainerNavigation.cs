/*
 * Popup navigation in which no key opens a child navigation, and the parent does not receive the
 * key again after a child navigation closes.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class PopupContainerNavigation : PopupNavigationBase {
        public PopupContainerNavigation(INavigatable owner) : base(owner) {
        }
        protected override bool IsActivateChildNavigationKey(KeyEventArgs e) {
            return false;
        }
        protected internal override bool AllowProcessKeyAfterCloseChildNavigation {
            get { return false; }
        }
    }
}
