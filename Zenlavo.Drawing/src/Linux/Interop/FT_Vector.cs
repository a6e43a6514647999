/*
 * A FreeType point or vector as two FT_Pos coordinates in native layout.
 */
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Vector {
        readonly FT_Pos x;
        readonly FT_Pos y;
    }
}
