/*
 * Wraps a CLong, so its size follows the platform's native C long width.
 */
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Fixed {
        readonly CLong value;
    }
}
