/*
 * Selects one of three chart navigation behaviours.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public enum ChartNavigationMode {
    Free,
    Scroll,
    Zoom,
}
