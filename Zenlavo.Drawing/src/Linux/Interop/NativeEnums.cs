/*
 * The TrueType enums use ushort so they have the 16-bit width of the FreeType name-table fields
 * they are matched against.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    // Constants of ICU (uscript.h, utypes.h, ubrk.h), HarfBuzz (hb-common.h) and FreeType (ttnameid.h)
    // used by the Linux text path; the values are the native ones.
    public enum UScriptCode {
        USCRIPT_INVALID_CODE = -1,
        USCRIPT_COMMON = 0,
        USCRIPT_INHERITED = 1
    }
    public enum UErrorCode {
        Success = 0
    }
    public enum UBreakIteratorType {
        UBRK_CHARACTER = 0,
        UBRK_WORD = 1,
        UBRK_LINE = 2,
        UBRK_SENTENCE = 3
    }
    /// <summary>
    /// Each LIMIT is an exclusive upper bound, so a rule status of 0 to 99 marks a soft break and
    /// 100 to 199 a hard one; HARD equals SOFT_LIMIT because the hard range starts where the soft
    /// range ends.
    /// </summary>
    public enum ULineBreakTag {
        SOFT = 0,
        SOFT_LIMIT = 100,
        HARD = 100,
        HARD_LIMIT = 200
    }
    public enum hb_direction {
        INVALID = 0,
        LTR = 4,
        RTL = 5,
        TTB = 6,
        BTT = 7
    }
    public enum TT_PLATFORM : ushort {
        APPLE_UNICODE = 0,
        MACINTOSH = 1,
        ISO = 2,
        MICROSOFT = 3
    }
    public enum TT_NAME_ID : ushort {
        COPYRIGHT = 0,
        FONT_FAMILY = 1,
        FONT_SUBFAMILY = 2,
        FULL_NAME = 4
    }
    public enum TT_MS_ID : ushort {
        SYMBOL_CS = 0,
        UNICODE_CS = 1
    }
    public enum TT_MS_LANGID : ushort {
        ENGLISH_UNITED_STATES = 0x0409
    }
    public enum TT_MAC_ID : ushort {
        ROMAN = 0
    }
    public enum TT_MAC_LANGID : ushort {
        ENGLISH = 0
    }
}
