/*
 * Four corner positions of a tab item; TopLeft is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public enum TabItemCornerPosition {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
