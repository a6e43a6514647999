/*
 * Wraps one loaded native library handle with export lookup and disposal. The handle comes from
 * NativeLibrary.Load, either by name alone or by name with an assembly and search path, and is
 * freed on the first Dispose; later Dispose calls do nothing.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class SimpleNativeLibraryWrapper : INativeLibraryWrapper {
        public static SimpleNativeLibraryWrapper LoadByName(string libName, Assembly assembly, DllImportSearchPath? searchPath) {
            return new SimpleNativeLibraryWrapper(NativeLibrary.Load(libName, assembly, searchPath));
        }

        readonly nint libraryHandle;
        bool isDisposed;

        public SimpleNativeLibraryWrapper(string libraryName) : this(NativeLibrary.Load(libraryName)) {
        }
        SimpleNativeLibraryWrapper(nint libraryHandle) {
            this.libraryHandle = libraryHandle;
        }

        public nint GetExport(string name) {
            return NativeLibrary.GetExport(libraryHandle, name);
        }
        public nint TryGetExport(string name) {
            // A missing symbol yields IntPtr.Zero instead of an exception.
            return NativeLibrary.TryGetExport(libraryHandle, name, out var result) ? result : IntPtr.Zero;
        }
        /// <summary>
        /// With disposing false the handle is not freed, yet isDisposed is still set.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!isDisposed) {
                if(disposing) {
                    NativeLibrary.Free(libraryHandle);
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
