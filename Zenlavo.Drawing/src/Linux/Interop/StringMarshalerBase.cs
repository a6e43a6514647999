/*
 * Encodes a string with the subclass's Encoding into a pinned, zero-terminated byte buffer whose
 * address becomes Pointer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Zenlavo.Drawing.Linux.Interop {
    public abstract class StringMarshalerBase : Marshaler {
        readonly GCHandle handle;

        protected abstract Encoding Encoding { get; }

        protected static bool IsWindows { get; }

        static StringMarshalerBase() {
            IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }

        protected StringMarshalerBase(string value) {
            // This virtual call runs the subclass override before the subclass constructor body,
            // so overrides must not rely on instance fields.
            var encoding = Encoding;
            // The new array is zero-filled and only the value is written, so the trailing
            // terminator bytes stay zero; for example, UTF-32 "ab" gives 8 + 4 = 12 bytes.
            var bytes = new byte[encoding.GetByteCount(value) + encoding.GetByteCount("\0")];
            encoding.GetBytes(value, 0, value.Length, bytes, 0);
            handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            Pointer = handle.AddrOfPinnedObject();
        }

        protected override void FreePointer() {
            handle.Free();
        }
    }
}
