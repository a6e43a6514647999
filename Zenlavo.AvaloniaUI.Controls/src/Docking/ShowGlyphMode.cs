/*
 * Glyph position before or after the text, or Hidden; BeforeText is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public enum ShowGlyphMode {
        BeforeText, AfterText, Hidden
    }
}
