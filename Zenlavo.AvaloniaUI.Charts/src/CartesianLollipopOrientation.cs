/*
 * Selects vertical or horizontal layout for a Cartesian lollipop series.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum CartesianLollipopOrientation {
    Vertical,
    Horizontal
}
