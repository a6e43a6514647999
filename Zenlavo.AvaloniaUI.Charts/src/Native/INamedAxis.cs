/*
 * Axis title settings: visibility, optional text and placement.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface INamedAxis {
    bool ShowTitle { get; }
    string? Title { get; }
    AxisTitlePosition TitlePosition { get; }
}
