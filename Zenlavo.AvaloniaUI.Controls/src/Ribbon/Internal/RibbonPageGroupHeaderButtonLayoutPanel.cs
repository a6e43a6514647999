/*
 * A layout panel for page group header buttons that shows the glyph and border but hides content
 * whenever part visibility is updated.
 */
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public class RibbonPageGroupHeaderButtonLayoutPanel : ToolbarItemLayoutPanel {
        protected override void UpdatePartsVisibility() {
            ShowContent = false;
            ShowGlyph = true;
            ShowBorder = true;
        }
    }
}
