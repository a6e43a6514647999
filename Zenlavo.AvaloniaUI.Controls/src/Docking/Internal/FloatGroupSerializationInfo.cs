/*
 * Saved floating group window, holding its screen position, size, window state and the bounds of
 * the screen it was on.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class FloatGroupSerializationInfo : GroupSerializationInfo {
		public PixelPoint FloatLocation
		{
			get;
			set;
		}
		public double FloatWidth
		{
			get;
			set;
		}
		public double FloatHeight
		{
			get;
			set;
		}
		public WindowState WindowState
		{
			get;
			set;
		}
		public PixelRect Screen { get; set; }
	}
}
