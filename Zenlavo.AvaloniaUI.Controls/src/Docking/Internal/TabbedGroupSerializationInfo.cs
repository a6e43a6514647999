/*
 * Saves which tab of a tabbed group is selected, stored by index.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class TabbedGroupSerializationInfo : GroupSerializationInfo {
		public int SelectedIndex
		{
			get;
			set;
		}
	}
}
