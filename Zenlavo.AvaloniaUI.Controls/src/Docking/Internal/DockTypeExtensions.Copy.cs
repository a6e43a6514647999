/*
 * Translates between the docking layer's enums: a dock side to a layout orientation and a
 * before/after position, dock-widget hit-test regions to the side they target and to their group
 * (side, tab or center-side), Avalonia's Dock to DockType, and resize-handle hit tests to the
 * window edges used for native resizing. Each switch throws NotSupportedException for any value it
 * does not map, so callers must filter out values such as a None hit test first.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public static class DockTypeExtensions {
	/// <summary>
	/// Top and Bottom stack vertically; every other value, Fill included, yields Horizontal.
	/// </summary>
	public static Orientation ToOrientation(this DockType dockType) =>
		dockType == DockType.Bottom || dockType == DockType.Top ? Orientation.Vertical : Orientation.Horizontal;

	/// <summary>
	/// Left and Top come first along their axis; Right, Bottom and Fill return false.
	/// </summary>
	public static bool IsBefore(this DockType dockType) =>
		dockType == DockType.Left || dockType == DockType.Top;

	/// <summary>
	/// Side, center-side and tab regions on the same edge all give that edge, e.g. SideLeft,
	/// CenterLeft and TabLeft each map to Left; only Center maps to Fill.
	/// </summary>
	public static DockType ToDockType(this DockWidgetHitTestType hitTest) => hitTest switch {
		DockWidgetHitTestType.Center => DockType.Fill,
		DockWidgetHitTestType.SideBottom or DockWidgetHitTestType.CenterBottom or DockWidgetHitTestType.TabBottom => DockType.Bottom,
		DockWidgetHitTestType.SideLeft or DockWidgetHitTestType.CenterLeft or DockWidgetHitTestType.TabLeft => DockType.Left,
		DockWidgetHitTestType.SideRight or DockWidgetHitTestType.CenterRight or DockWidgetHitTestType.TabRight => DockType.Right,
		DockWidgetHitTestType.SideTop or DockWidgetHitTestType.CenterTop or DockWidgetHitTestType.TabTop => DockType.Top,
		_ => throw new System.NotSupportedException()
	};

	/// <summary>
	/// These three predicates split the directional hit-test values into disjoint groups of four;
	/// Center and any other value return false from all of them.
	/// </summary>
	public static bool IsSide(this DockWidgetHitTestType hitTest) =>
		hitTest is
		DockWidgetHitTestType.SideBottom or
		DockWidgetHitTestType.SideLeft or
		DockWidgetHitTestType.SideRight or
		DockWidgetHitTestType.SideTop
		;

	public static bool IsTab(this DockWidgetHitTestType hitTest) =>
		hitTest is
		DockWidgetHitTestType.TabBottom or
		DockWidgetHitTestType.TabLeft or
		DockWidgetHitTestType.TabRight or
		DockWidgetHitTestType.TabTop
		;

	public static bool IsCenterSide(this DockWidgetHitTestType hitTest) =>
		hitTest is
		DockWidgetHitTestType.CenterBottom or
		DockWidgetHitTestType.CenterLeft or
		DockWidgetHitTestType.CenterRight or
		DockWidgetHitTestType.CenterTop
		;

	/// <summary>
	/// Each of Avalonia's four dock sides maps to the DockType of the same name; any value outside
	/// them throws.
	/// </summary>
	public static DockType ToDockType(this Dock dock) => dock switch {
		Avalonia.Controls.Dock.Bottom => DockType.Bottom,
		Avalonia.Controls.Dock.Left => DockType.Left,
		Avalonia.Controls.Dock.Right => DockType.Right,
		Avalonia.Controls.Dock.Top => DockType.Top,
		_ => throw new System.NotSupportedException()
	};

	/// <summary>
	/// Corners map to diagonal compass edges and sides to cardinal ones; None throws here, which is
	/// why the resize processor checks for None before calling.
	/// </summary>
	public static WindowEdge ToWindowEdge(this ResizeControlHitTestType hitTestType) => hitTestType switch {
		ResizeControlHitTestType.TopLeftCorner => WindowEdge.NorthWest,
		ResizeControlHitTestType.TopRightCorner => WindowEdge.NorthEast,
		ResizeControlHitTestType.BottomLeftCorner => WindowEdge.SouthWest,
		ResizeControlHitTestType.BottomRightCorner => WindowEdge.SouthEast,
		ResizeControlHitTestType.TopSide => WindowEdge.North,
		ResizeControlHitTestType.BottomSide => WindowEdge.South,
		ResizeControlHitTestType.LeftSide => WindowEdge.West,
		ResizeControlHitTestType.RightSide => WindowEdge.East,
		_ => throw new System.NotSupportedException()
	};
}
