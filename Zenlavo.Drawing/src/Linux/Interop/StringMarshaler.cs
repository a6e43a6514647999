/*
 * Pins a string in place so native code can read its UTF-16 characters directly, optionally
 * starting partway in.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class StringMarshaler : Marshaler {
        readonly GCHandle handle;

        public StringMarshaler(string str) {
            handle = GCHandle.Alloc(str, GCHandleType.Pinned);
            Pointer = handle.AddrOfPinnedObject();
        }

        public StringMarshaler(string str, int offset) {
            if(offset >= str.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            handle = GCHandle.Alloc(str, GCHandleType.Pinned);
            // Chars are two-byte units, so offset 3 moves the pointer 6 bytes. The check above
            // rejects offsets at or past Length, so an empty string always throws.
            Pointer = handle.AddrOfPinnedObject() + offset * 2;
        }

        protected override void FreePointer() {
            handle.Free();
        }
    }
}
