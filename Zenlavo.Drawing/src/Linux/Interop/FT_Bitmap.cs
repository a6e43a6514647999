/*
 * Sequential-layout struct mirroring FreeType's bitmap record so it can be read from native
 * memory; field order and types must match the native layout exactly.
 */
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Bitmap {
        readonly uint rows;
        readonly uint width;
        readonly int pitch;
        readonly nint buffer;
        readonly ushort num_grays;
        readonly byte pixel_mode;
        readonly byte palette_mode;
        readonly nint palette;
    }
}
