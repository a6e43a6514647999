/*
 * Palette states: normal, disabled or selected; Normal is the default value.
 */
namespace Zenlavo.AvaloniaUI.Themes {
    public enum PaletteState {
        Normal,
        Disabled,
        Selected
    }
}
