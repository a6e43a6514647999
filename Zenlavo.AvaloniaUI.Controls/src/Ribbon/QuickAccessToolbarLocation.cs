/*
 * Quick access toolbar placement, top or bottom; Top is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum QuickAccessToolbarLocation {
        Top, Bottom
    }
}
