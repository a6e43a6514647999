namespace Zenlavo.AvaloniaUI.Controls.Common {
	/// <summary>
	/// Pseudo-classes MxWindow (and a float window) set on itself for the theme's selectors.
	/// </summary>
	public static class WindowClasses {
		public const string NoCaption = ":no-caption";
		public const string Maximized = ":maximized";
		public const string Fullscreen = ":fullscreen";
		public const string NoBorder = ":no-border";
	}
}
