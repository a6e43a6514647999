/*
 * Base class for marshalers that own a native pointer. Subclasses set Pointer and implement
 * FreePointer, and Dispose or the finalizer releases the pointer.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    public abstract class Marshaler : IDisposable {

        IntPtr pointer;
        public IntPtr Pointer {
            get { return pointer; }
            protected set { pointer = value; }
        }

        ~Marshaler() {
            Dispose(false);
        }

        protected abstract void FreePointer();

        protected virtual void Dispose(bool disposing) {
            // Resetting to zero makes repeated Dispose calls skip FreePointer, and a subclass that
            // never sets Pointer is never asked to free anything.
            if(pointer != IntPtr.Zero) {
                FreePointer();
                pointer = IntPtr.Zero;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
