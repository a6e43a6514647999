/*
 * A toolbar separator item that can take a holder only when it has no owning item, and that allows
 * just the Large ribbon display mode.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars {
    using Zenlavo.AvaloniaUI.Controls.Ribbon;
    using System.ComponentModel;
    [Browsable(false)]
    public class ToolbarSeparatorItem : ToolbarItem {
        protected internal ToolbarItem OwnerItem { get; set; }
        protected override bool AllowSetHolder { get { return OwnerItem == null; } }
        protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
            return RibbonItemDisplayMode.Large;
        }
    }
}
