/*
 * Mirrors FreeType's generic pair of a data pointer and a finalizer pointer in native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Generic {
        IntPtr data;
        IntPtr finalizer;
    }
}
