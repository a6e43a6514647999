/*
 * Abstracts native library loading, export lookup and freeing; the Try methods return false on
 * failure and deliver the result through an out value.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    public interface INativeLibraryLoader {
        nint Load(string libraryPath);
        bool TryLoad(string libraryPath, out nint handle);
        bool TryGetExport(nint handle, string name, out nint address);
        nint GetExport(nint handle, string name);
        void Free(nint intPtr);
    }
}
