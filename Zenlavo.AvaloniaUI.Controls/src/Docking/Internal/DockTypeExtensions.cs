/*
 * Converts between docking enums: dock sides to layout orientation and start-of-axis placement,
 * drop-target hit-test kinds to dock sides, Avalonia Dock values to dock sides, and resize
 * hit-test kinds to window edges for native resizing. Each mapping is a plain switch or pattern
 * test with no shared state, and the conversion switches throw NotSupportedException for any value
 * they do not list.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;
public static class DockTypeExtensions {
    /// <summary>
    /// Top and Bottom stack along the vertical axis, so they give Vertical; Left, Right and every
    /// other value, Fill included, fall through to Horizontal.
    /// </summary>
    public static Orientation ToOrientation(this DockType dockType) {
        return dockType == DockType.Bottom || dockType == DockType.Top ? Orientation.Vertical : Orientation.Horizontal;
    }
    /// <summary>
    /// True only for Left and Top, the sides at the start of their orientation's axis; Right,
    /// Bottom and Fill give false.
    /// </summary>
    public static bool IsBefore(this DockType dockType) {
        return dockType == DockType.Left || dockType == DockType.Top;
    }

    /// <summary>
    /// The side, center-side and tab variants of one direction all collapse to the same DockType,
    /// e.g. TabLeft, CenterLeft and SideLeft all give Left; only plain Center means Fill, and any
    /// unlisted hit-test value throws.
    /// </summary>
    public static DockType ToDockType(this DockWidgetHitTestType hitTest) {
        return hitTest switch {
            DockWidgetHitTestType.Center => DockType.Fill,
            DockWidgetHitTestType.SideBottom or DockWidgetHitTestType.CenterBottom or DockWidgetHitTestType.TabBottom => DockType.Bottom,
            DockWidgetHitTestType.SideLeft or DockWidgetHitTestType.CenterLeft or DockWidgetHitTestType.TabLeft => DockType.Left,
            DockWidgetHitTestType.SideRight or DockWidgetHitTestType.CenterRight or DockWidgetHitTestType.TabRight => DockType.Right,
            DockWidgetHitTestType.SideTop or DockWidgetHitTestType.CenterTop or DockWidgetHitTestType.TabTop => DockType.Top,
            _ => throw new NotSupportedException(),
        };
    }
    public static bool IsSide(this DockWidgetHitTestType hitTest) {
        return hitTest is DockWidgetHitTestType.SideBottom or
            DockWidgetHitTestType.SideLeft or
            DockWidgetHitTestType.SideRight or
            DockWidgetHitTestType.SideTop;
    }

    public static bool IsTab(this DockWidgetHitTestType hitTest) {
        return hitTest is DockWidgetHitTestType.TabBottom or
            DockWidgetHitTestType.TabLeft or
            DockWidgetHitTestType.TabRight or
            DockWidgetHitTestType.TabTop;
    }

    public static bool IsCenterSide(this DockWidgetHitTestType hitTest) {
        return hitTest is DockWidgetHitTestType.CenterBottom or
            DockWidgetHitTestType.CenterLeft or
            DockWidgetHitTestType.CenterRight or
            DockWidgetHitTestType.CenterTop;
    }

    /// <summary>
    /// All four Avalonia Dock values have a case, so the throwing arm is reached only by an
    /// out-of-range value cast to Dock.
    /// </summary>
    public static DockType ToDockType(this Dock dock) {
        return dock switch {
            Dock.Bottom => DockType.Bottom,
            Dock.Left => DockType.Left,
            Dock.Right => DockType.Right,
            Dock.Top => DockType.Top,
            _ => throw new NotSupportedException(),
        };
    }

    public static WindowEdge ToWindowEdge(this ResizeControlHitTestType hitTestType) {
        return hitTestType switch {
            ResizeControlHitTestType.TopLeftCorner => WindowEdge.NorthWest, 
            ResizeControlHitTestType.TopRightCorner => WindowEdge.NorthEast, 
            ResizeControlHitTestType.BottomLeftCorner => WindowEdge.SouthWest, 
            ResizeControlHitTestType.BottomRightCorner => WindowEdge.SouthEast,
            ResizeControlHitTestType.TopSide => WindowEdge.North, 
            ResizeControlHitTestType.BottomSide => WindowEdge.South, 
            ResizeControlHitTestType.LeftSide => WindowEdge.West, 
            ResizeControlHitTestType.RightSide => WindowEdge.East, 
            _ => throw new NotSupportedException()
        };
    }
}
