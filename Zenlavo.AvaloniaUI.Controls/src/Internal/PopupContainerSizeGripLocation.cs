/*
 * Where a popup's size grip sits; BottomRight is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public enum PopupContainerSizeGripLocation {
        BottomRight,
        TopRight,
        BottomLeft,
        TopLeft,
        BottomCenter
    }
}
