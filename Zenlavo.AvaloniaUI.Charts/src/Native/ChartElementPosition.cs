/*
 * The four sides of a chart where an element can be placed.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public enum ChartElementPosition {
    Left, Right, Top, Bottom
}
