/*
 * Holds the default colors for page export: backgrounds for column headers, group headers and
 * detail rows, plus a border color. Each is a fixed RGB default that can be replaced.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using System.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class PageExportColors
    {
        public Color ColumnHeaderBackground { get; set; } = Color.FromArgb(211, 211, 211);
        public Color GroupHeaderBackground { get; set; } = Color.FromArgb(220, 220, 220);
        public Color DetailBackgorund { get; set; } = Color.White;
        public Color Border { get; set; } = Color.FromArgb(169, 169, 169);
    }
}
