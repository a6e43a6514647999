/*
 * Plain data holder describing one band for layout: its band, header and body widths, fixed mode,
 * line, separator and grip flags, and nested child bands and columns forming a tree.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class BandInfo {
        public DataControlBandBase Band { get; set; }
        public double HeaderWidth { get; set; }
        public double Width { get; set; }
        public FixedMode FixedMode { get; set; }
        public bool IsVerticalLineVisible { get; set; }
        public bool HasBandSeparator { get; set; }
        public bool IsResizeGripVisible { get; set; }
        public List<BandInfo> Children { get; set; }
        public List<ColumnBase> Columns { get; set; }
    }
}
