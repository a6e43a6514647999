/*
 * Copies two native function pointers into a DelegateInfo struct in unmanaged memory at NativePtr:
 * one for the target delegate and one for this object's Free callback. A normal GCHandle on the
 * instance keeps it reachable, and through its fields both delegates. Free is reachable only
 * through that callback pointer, so nothing is released until something invokes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class DelegateMarshaler {
        internal struct DelegateInfo {
            public readonly IntPtr deleagetPtr;
            public readonly IntPtr freeFuncPtr;
            public DelegateInfo(IntPtr deleagetPtr, IntPtr freeFuncPtr) {
                this.deleagetPtr = deleagetPtr;
                this.freeFuncPtr = freeFuncPtr;
            }
        }
        internal delegate void FreeDelegate();

        readonly GCHandle handle;
        readonly FreeDelegate freeDelegate;
        readonly Delegate targetDelegate;
        readonly DelegateInfo wrapper;
        bool isDisposed;

        public IntPtr NativePtr { get; }
        public DelegateMarshaler(Delegate targetDelegate) {
            handle = GCHandle.Alloc(this);

            freeDelegate = Free;
            this.targetDelegate = targetDelegate;

            wrapper = new DelegateInfo(Marshal.GetFunctionPointerForDelegate(targetDelegate),
                Marshal.GetFunctionPointerForDelegate<FreeDelegate>(freeDelegate));
            NativePtr = Marshal.AllocHGlobal(Marshal.SizeOf(wrapper));
            Marshal.StructureToPtr(wrapper, NativePtr, false);
        }
        void Free() {
            // The guard makes a second invocation of the callback do nothing instead of freeing
            // the handle and block twice.
            if(!isDisposed) {
                handle.Free();
                Marshal.FreeHGlobal(NativePtr);
                isDisposed = true;
            }
        }
    }
}
