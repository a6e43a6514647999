/*
 * One-byte ICU boolean that converts implicitly to bool, any nonzero byte being true.
 */
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    [StructLayout(LayoutKind.Sequential)]
    public struct UBool {
        public static implicit operator bool(UBool value) { return value.value != 0;  }
        byte value;
    }
}
