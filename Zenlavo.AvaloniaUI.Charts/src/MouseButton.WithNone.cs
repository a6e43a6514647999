/*
 * Bit-flag mouse buttons; values combine with OR, so Left | Right is 5, and None (0) means no
 * button.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts;

[Flags]
public enum MouseButton {
    None = 0,
    Left = 1,
    Middle = 2,
    Right = 4
}
