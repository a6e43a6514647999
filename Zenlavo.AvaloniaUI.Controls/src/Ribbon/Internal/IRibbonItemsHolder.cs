/*
 * Gives ribbon items their RibbonControl and a ToolbarManager that may be null.
 */
using Zenlavo.AvaloniaUI.Controls.Bars;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public interface IRibbonItemsHolder {
        RibbonControl Ribbon { get; }
        ToolbarManager? Manager { get; }
    }
}
