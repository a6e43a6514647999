/*
 * Owns a native library wrapper and disposes it once, when Dispose is called explicitly.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    public abstract class NativeMethodsBase : IDisposable {
        readonly INativeLibraryWrapper library;
        bool isDisposed;
        protected NativeMethodsBase(INativeLibraryWrapper library) {
            this.library = library;
        }

        protected virtual void Dispose(bool disposing) {
            if(!isDisposed) {
                // When called with disposing false, the library is left alone, but the object is
                // still marked disposed.
                if(disposing) {
                    library.Dispose();
                }
                isDisposed = true;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
