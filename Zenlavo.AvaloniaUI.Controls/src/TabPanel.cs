using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// Items panel of the tab strips (Avalonia 11 has no TabPanel; its tab control wraps its tabs
	/// in a WrapPanel). A distinct type so a tab header can find the strip it sits in.
	/// </summary>
	public class TabPanel : WrapPanel {
	}
}
