using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// Where the last measure of a RibbonPageGroupItemsPanel put one item: its row (0 to 3), its
    /// column, its top-left position and the width of its column. GroupRowCount is the number of
    /// rows a run of item groups is spread over; it starts at two and reducing raises it to three.
    /// </summary>
    public class RibbonItemLayoutInfo {
        public int PageGroupRow { get; set; }
        public int Column { get; set; }
        public Point Position { get; set; }
        public double ColumnWidth { get; set; }
        public int GroupRowCount { get; set; } = 2;
    }
}
