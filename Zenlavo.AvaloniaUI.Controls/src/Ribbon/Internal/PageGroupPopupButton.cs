/*
 * Internal toolbar button, set IsInternal on construction, whose ribbon sizing follows the command
 * layout. The Simplified layout defaults to Small and permits Small or SmallGlyph. Any other
 * layout uses and permits only Large.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;

using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Internal;

using Zenlavo.AvaloniaUI.Controls.Bars;
namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

public class PageGroupPopupButton : ToolbarButtonItem {
    public PageGroupPopupButton() {
        IsInternal = true;
    }
    /// <summary>
    /// The default chosen here is always one of the modes that GetAllowedRibbonDisplayModes permits
    /// for the same layout.
    /// </summary>
    protected override RibbonItemDisplayMode? GetDefaultRibbonDisplayMode() {
        if(RibbonCommandLayout == RibbonCommandLayout.Simplified)
            return RibbonItemDisplayMode.Small;
        return RibbonItemDisplayMode.Large;
    }
    protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
        if(RibbonCommandLayout == RibbonCommandLayout.Simplified)
            return RibbonItemDisplayMode.Small | RibbonItemDisplayMode.SmallGlyph;
        return RibbonItemDisplayMode.Large;
    }
}
