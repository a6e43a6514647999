/*
 * Adds a floating position and size, plus an auto-hide size, to the common item record so a pane
 * can be restored in either mode.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class DockPaneSerializationInfo : ItemSerializationInfo {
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
		public double AutoHideWidth
		{
			get;
			set;
		}
		public double AutoHideHeight
		{
			get;
			set;
		}


	}
}
