/*
 * Holds the saved screen edge that an auto-hidden group is attached to.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class AutoHideGroupSerializationInfo : GroupSerializationInfo {
		public Dock Dock
		{
			get;
			set;
		}
	}
}
