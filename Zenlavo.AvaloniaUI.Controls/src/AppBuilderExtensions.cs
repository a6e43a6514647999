/*
 * Hooks an AfterSetup step into the Avalonia builder that reads two shared Default instances, then
 * lets the caller adjust the global settings.
 */
using Avalonia;
using System;

namespace Zenlavo.AvaloniaUI.Controls {

	public static class AppBuilderExtensions {
		public static AppBuilder UseNORBETRAServices(this AppBuilder builder, Action<MxSettings> configure = null) {
			return builder.AfterSetup(x => {
				_ = Internal.WindowManager.Default;
				_ = Themes.PaletteManager.Default;
				InitializeOptions(configure);
			});
		}
		internal static void InitializeOptions(Action<MxSettings> configure) {
			configure?.Invoke(MxSettings.Default);
		}
	}
}
