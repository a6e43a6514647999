/*
 * Combinable side flags; All is 0x10|0x20|0x40|0x80 = 0xF0, and TopSide|LeftSide is 0x50.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    [Flags]
    public enum ResizeControlSizeMode {
        None = 0,
        TopSide = 0x0010,
        BottomSide = 0x0020,
        LeftSide = 0x0040,
        RightSide = 0x0080,
        All = TopSide | BottomSide | LeftSide | RightSide
    }
}
