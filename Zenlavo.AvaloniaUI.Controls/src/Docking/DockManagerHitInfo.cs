using Zenlavo.AvaloniaUI.Controls.Bars;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    /// <summary>
    /// Unlike the opening args, this has no Cancel flag, so handlers can work with the menu but
    /// cannot stop it from showing.
    /// </summary>
    internal class DockItemContextMenuOpenedEventArgs : DockItemEventArgs {
        internal DockItemContextMenuOpenedEventArgs(DockItemBase item, PopupMenu popupMenu) : base(item) {
            this.PopupMenu = popupMenu;
        }
        public PopupMenu PopupMenu { get; }
    }

    /// <summary>
    /// Provides data for the <see cref="DockManager.DockItemContextMenuOpening"/> event
    /// </summary>
    public class DockItemContextMenuOpeningEventArgs : DockItemEventArgs {
        /// <summary>
        /// Only this assembly can create it. Handlers receive it and may set Cancel.
        /// </summary>
        internal DockItemContextMenuOpeningEventArgs(DockItemBase item, PopupMenu popupMenu) : base(item) {
            this.PopupMenu = popupMenu;
        }
        /// <summary>
        /// Gets the context menu that is about to be displayed 
        /// </summary>
        public PopupMenu PopupMenu { get; }
        /// <summary>
        /// Gets or sets a value that determines whether the <see cref="DockManager"/> can open the Dock Item's context menu
        /// </summary>
        public bool Cancel { get; set; }
    }
}
