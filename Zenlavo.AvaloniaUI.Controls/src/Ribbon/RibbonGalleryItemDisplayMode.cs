/*
 * Shows a gallery item inline or as a drop-down button; Gallery is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum RibbonGalleryItemDisplayMode {
        Gallery, DropDownButton
    }
}
