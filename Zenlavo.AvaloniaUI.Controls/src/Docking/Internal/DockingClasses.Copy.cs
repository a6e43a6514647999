/*
 * Central names for the style classes and pseudo-classes the docking controls use, so control code
 * and styles share one spelling. Most names equal their field name via nameof, while the two float
 * group styles use the short words Single and Group.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	internal static class DockingClasses {
		public static readonly string DockGroupItemsControl = nameof(DockGroupItemsControl);
		public static readonly string TabbedGroupItem = nameof(TabbedGroupItem);
		public static readonly string TabbedGroupItemsControl = nameof(TabbedGroupItemsControl);
		public static readonly string AutoHideGroupItemsControl = nameof(AutoHideGroupItemsControl);
		public static readonly string DockWidgetButton = nameof(DockWidgetButton);
		public static readonly string AutoHidePane = nameof(AutoHidePane);
		public static readonly string ControlBoxButton = nameof(ControlBoxButton);
		public static readonly string FloatWindow = nameof(FloatWindow);
		public static readonly string FloatGroupStyleSingle = "Single";
		public static readonly string FloatGroupStyleGroup = "Group";
		/// <summary>
		/// The leading colon is the form Avalonia requires for pseudo-class names, and each entry
		/// from here to GlyphHidden follows it.
		/// </summary>
		public static readonly string NoSystemChrome = ":" + "no-system-chrome";
		public static readonly string Empty = ":" + "empty";
		public static readonly string Active = ":" + "active";
		public static readonly string GlyphBefore = ":" + "glyph-before";
		public static readonly string GlyphAfter = ":" + "glyph-after";
		public static readonly string GlyphHidden = ":" + "glyph-hidden";
	}
}
