/*
 * Declares a disposable value that also reports its own integer Size.
 */
using System;

namespace Zenlavo.Drawing.Internal {
    public interface ICacheValue : IDisposable {
        int Size { get; }
    }
}
