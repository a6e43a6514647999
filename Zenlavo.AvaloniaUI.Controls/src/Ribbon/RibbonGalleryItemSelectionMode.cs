/*
 * Single or multiple selection in a ribbon gallery; Single is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum RibbonGalleryItemSelectionMode {
        Single, Multiple
    }
}
