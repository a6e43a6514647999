/*
 * Zones a dock hit test can report: None, four Side values, Center with its four edges, and four
 * Tab edges.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public enum DockWidgetHitTestType {
        None,
        SideBottom,
        SideLeft,
        SideRight,
        SideTop,
        Center,
        CenterBottom,
        CenterLeft,
        CenterRight,
        CenterTop,
        TabBottom,
        TabLeft,
        TabRight,
        TabTop
    }
}
