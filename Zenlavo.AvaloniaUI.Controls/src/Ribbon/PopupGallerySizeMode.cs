/*
 * Which directions a popup gallery can be resized in; None is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum PopupGallerySizeMode {
        None,
        Vertical,
        Both
    }
}
