/*
 * A sized, disposable cache value that also exposes a native pointer.
 */
using System;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux {
    public interface IFontFileData : ICacheValue {
        nint Pointer { get; }
    }
}
