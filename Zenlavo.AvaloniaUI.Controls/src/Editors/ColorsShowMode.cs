/*
 * Flags enum; PaletteColors is 0, so HasFlag(PaletteColors) is true for every value.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    [Flags]
    public enum ColorsShowMode {
        PaletteColors = 0,
        PlatformColors = 1,
        StandardColors = 2,
        CustomColors = 4
    }
}
