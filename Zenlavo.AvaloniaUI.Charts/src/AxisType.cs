/*
 * Names the two axis kinds; X is an alias equal to Argument.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum AxisType {
    Argument, Value,
    X = Argument
}
