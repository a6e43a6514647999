/*
 * Palette base, black or white; Black is value 0, the default.
 */
namespace Zenlavo.AvaloniaUI.Themes {
    public enum PaletteType {
        Black, White
    }
}
