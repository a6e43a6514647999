using System;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    /// <summary>
    /// Bit flags for how a ribbon item may be drawn; Auto is 1 | 2 | 4 = 7.
    /// </summary>
    [Flags]
    public enum RibbonItemDisplayMode {
        Large = 1,
        Small = 1 << 1,
        SmallGlyph = 1 << 2,
        // - Auto - Item uses different DisplayModes depending on its location in the ribbon group.
        Auto = (Large | Small | SmallGlyph)
    }
}
