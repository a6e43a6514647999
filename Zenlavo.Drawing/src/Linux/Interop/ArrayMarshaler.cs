/*
 * Pins a managed array and exposes the address of its data as Pointer; the base class's Dispose or
 * finalizer unpins it through FreePointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class ArrayMarshaler : Marshaler {
        readonly GCHandle handle;

        public ArrayMarshaler(Array array) {
            handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            Pointer = handle.AddrOfPinnedObject();
        }

        protected override void FreePointer() {
            handle.Free();
        }
    }
}
