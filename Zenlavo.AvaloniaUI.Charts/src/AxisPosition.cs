/*
 * Defines the two axis placement choices, Near and Far.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum AxisPosition {
    Near, Far
}
