/*
 * A toolbar button used as a ribbon page group header, marked at construction as an internal
 * ribbon item.
 */
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal; 
public class RibbonPageGroupHeaderButton : ToolbarButtonItem {
    public RibbonPageGroupHeaderButton() {
        IsInternal = true;
        IsInternalRibbonItem = true;
    }
}
