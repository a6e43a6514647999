namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// One column of a page group's layout: Count panel children from StartIndex, placed at X and
    /// as wide as the widest of them.
    /// </summary>
    public class RibbonPageGroupLayoutColumn {
        public RibbonPageGroupLayoutColumn(RibbonPageGroupItemsPanel panel) {
            Panel = panel;
        }
        public RibbonPageGroupItemsPanel Panel { get; }
        public int StartIndex { get; set; }
        public int Count { get; set; }
        public double X { get; set; }
        public double Width { get; set; }
    }
}
