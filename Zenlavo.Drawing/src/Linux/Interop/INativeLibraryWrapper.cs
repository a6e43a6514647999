/*
 * A disposable native library that resolves exported symbols to addresses by name.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    public interface INativeLibraryWrapper : IDisposable {
        nint GetExport(string name);
        nint TryGetExport(string name);
    }
}
