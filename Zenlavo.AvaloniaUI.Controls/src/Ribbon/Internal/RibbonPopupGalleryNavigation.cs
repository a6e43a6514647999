using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// Keyboard navigation of a gallery popup: like a popup menu, except that arrow keys pressed
    /// while the gallery's list has the focus move within the list.
    /// </summary>
    public class RibbonPopupGalleryNavigation : PopupMenuNavigation {
        public RibbonPopupGalleryNavigation(RibbonPopupGallery owner) : base(owner) {
        }
        protected RibbonPopupGallery Gallery => (RibbonPopupGallery)Owner;

        protected override bool CanProcessNavigationKey(KeyEventArgs e) {
            var list = Gallery.ListView;
            if(list != null && list.IsKeyboardFocusWithin && (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
                return false;
            return base.CanProcessNavigationKey(e);
        }
    }
}
