/*
 * Lists the four placement choices an axis title can take.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum AxisTitlePosition {
    Near,
    Center,
    Far,
    WithLabels
}
