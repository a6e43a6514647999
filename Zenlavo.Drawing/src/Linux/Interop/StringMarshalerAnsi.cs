/*
 * Copies a string into a CoTaskMem block as ANSI text and frees that block with FreeCoTaskMem when
 * disposed.
 */
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class StringMarshalerAnsi : Marshaler {
        public StringMarshalerAnsi(string str) {
            Pointer = Marshal.StringToCoTaskMemAnsi(str);
        }

        protected override void FreePointer() {
            Marshal.FreeCoTaskMem(Pointer);
        }
    }
}
