/*
 * Bit flags for FreeType face style; a bold italic face has the value 3.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    [Flags]
    public enum FT_STYLE_FLAG {
        NONE = 0,
        ITALIC = 1 << 0,
        BOLD = 1 << 1
    }
}
