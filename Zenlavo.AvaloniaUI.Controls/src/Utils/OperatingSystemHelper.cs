/*
 * Reports a browser runtime when the runtime says so or the override is true; a false or null
 * override defers to the runtime.
 */
namespace Zenlavo.AvaloniaUI.Controls.Utils;


internal static class OperatingSystemHelper {
	public static bool? IsBrowserOverride { get; set; }

	public static bool IsBrowser() => IsBrowserOverride == true || OperatingSystem.IsBrowser();
}
