/*
 * Names SFNT tables by FreeType's zero-based table index, starting at HEAD.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    public enum FT_Sfnt_Tag {
        HEAD,
        MAXP,
        OS2,
        HHEA,
        VHEA,
        POST,
        PCLT
    }
}
