/*
 * Base saved record for a dock item, holding its id, type name, parent name and docked width and
 * height.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class ItemSerializationInfo {
		public string Id
		{
			get;
			set;
		}
		public string TypeName
		{
			get;
			set;
		}
		public string ParentName
		{
			get;
			set;
		}
		public GridLength DockWidth { get; set; }
		public GridLength DockHeight { get; set; }
	}
}
