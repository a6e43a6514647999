/*
 * Mirrors FreeType's glyph load flags as single-bit values that are combined with bitwise or;
 * DEFAULT is zero, meaning no flag is set.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    public enum FT_LOAD {
        DEFAULT = 0,
        NO_SCALE = 1 << 0,
        NO_HINTING = 1 << 1,
        RENDER = 1 << 2,
        NO_BITMAP = 1 << 3,
        VERTICAL_LAYOUT = 1 << 4,
        FORCE_AUTOHINT = 1 << 5,
        CROP_BITMAP = 1 << 6,
        PEDANTIC = 1 << 7,
        IGNORE_GLOBAL_ADVANCE_WIDTH = 1 << 9,
        NO_RECURSE = 1 << 10,
        IGNORE_TRANSFORM = 1 << 11,
        MONOCHROME = 1 << 12,
        LINEAR_DESIGN = 1 << 13,
        SBITS_ONLY = 1 << 14,
        NO_AUTOHINT = 1 << 15
    }
}
