/*
 * Fontconfig constants mirrored as enums: font formats, match kinds, result codes, and the numeric
 * slant, width and weight scales. Slant, width and weight members carry explicit values, so they
 * must keep fontconfig's numbers when cast to and from native integers; the other enums rely on
 * default zero-based numbering, so their member order must stay as it is.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    public enum FcFontFormat {
        TrueType,
        Type1,
        BDF,
        PCF,
        Type42,
        CIDType1,
        CFF,
        PFR,
        WindowsFNT
    }
    public enum FcMatchKind {
        FcMatchPattern,
        FcMatchFont,
        FcMatchScan
    };
    public enum FcResult {
        FcResultMatch,
        FcResultNoMatch,
        FcResultTypeMismatch,
        FcResultNoId,
        FcResultOutOfMemory,
        /// <summary>
        /// Alias with the same value as FcResultMatch, so Match and FcResultMatch compare equal.
        /// </summary>
        Match = FcResultMatch
    };
    public enum FcSlant {
        ROMAN = 0,
        ITALIC = 100,
        OBLIQUE = 110
    }
    public enum FcWidth {
        ULTRACONDENSED = 50,
        EXTRACONDENSED = 63,
        CONDENSED = 75,
        SEMICONDENSED = 87,
        NORMAL = 100,
        SEMIEXPANDED = 113,
        EXPANDED = 125,
        EXTRAEXPANDED = 150,
        ULTRAEXPANDED = 200
    }
    public enum FcWeight {
        THIN = 0,
        EXTRALIGHT = 40,
        LIGHT = 50,
        DEMILIGHT = 55,
        BOOK = 75,
        REGULAR = 80,
        MEDIUM = 100,
        DEMIBOLD = 180,
        BOLD = 200,
        EXTRABOLD = 205,
        BLACK = 210,
        EXTRABLACK = 215
    }
}
