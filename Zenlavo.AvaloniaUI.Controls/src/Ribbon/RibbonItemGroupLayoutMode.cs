/*
 * Group layout: adaptive, or fixed at two or three rows.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum RibbonItemGroupLayoutMode {
        AdaptiveLayout,
        Layout2Rows,
        Layout3Rows
    }
}
