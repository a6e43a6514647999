/*
 * Implements the loader interface by forwarding each call to NativeLibrary, with a shared Instance
 * for callers. Load and GetExport throw when the library or symbol cannot be found, while the Try
 * forms return false instead; handles obtained from Load or TryLoad are released through Free.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class NativeLibraryLoader : INativeLibraryLoader {
        public static NativeLibraryLoader Instance { get; } = new NativeLibraryLoader();

        public nint GetExport(nint handle, string name) {
            return NativeLibrary.GetExport(handle, name);
        }
        public nint Load(string libraryPath) {
            return NativeLibrary.Load(libraryPath);
        }
        public bool TryGetExport(nint handle, string name, out nint address) {
            return NativeLibrary.TryGetExport(handle, name, out address);
        }
        public bool TryLoad(string libraryPath, out nint handle) {
            return NativeLibrary.TryLoad(libraryPath, out handle);
        }
        public void Free(nint handle) {
            NativeLibrary.Free(handle);
        }
    }
}
