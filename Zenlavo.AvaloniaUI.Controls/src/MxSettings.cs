/*
 * Process-wide settings singleton; the private constructor makes Default the only instance.
 */
namespace Zenlavo.AvaloniaUI.Controls {

	public class MxSettings {
		MxSettings() { }
		internal static MxSettings Default { get; } = new MxSettings();
		public bool EnableWindowTransparency { get; set; } = true;
	}
}
