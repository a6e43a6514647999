/*
 * Sequential-layout mirror of FreeType's outline record: contour and point counts, native pointers
 * to the points, tags and contour end indices, and outline flags.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Outline {
        readonly short n_contours;
        readonly short n_points;
        readonly IntPtr points;
        readonly IntPtr tags;
        readonly IntPtr contours;
        readonly int flags;
    }
}
