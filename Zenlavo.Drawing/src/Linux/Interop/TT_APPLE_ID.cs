/*
 * Encoding IDs under the Apple Unicode platform in TrueType cmap tables, stored as ushort.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    public enum TT_APPLE_ID : ushort {
        DEFAULT       = 0,
        UNICODE_1_1   = 1,
        ISO_10646     = 2,
        UNICODE_2_0   = 3,
        UNICODE_32    = 4,
        VARIANT_SELECTOR  = 5,
        FULL_UNICODE  = 6
    };
}
