/*
 * Zones of a resize control: None, four corners and four sides; None is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public enum ResizeControlHitTestType {
        None,
        TopLeftCorner,
        TopRightCorner,
        BottomLeftCorner,
        BottomRightCorner,
        TopSide,
        BottomSide,
        LeftSide,
        RightSide
    }
}
