/*
 * Shared base for popup navigations, which hands the owner straight to NavigationBase.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public abstract class PopupNavigationBase : NavigationBase {
        public PopupNavigationBase(INavigatable owner) : base(owner) {
        }
    }
}
