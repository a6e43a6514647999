/*
 * Flat saved record of one dock entry, linking owner and parent by name, with its state and
 * position.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class DockInfoSerializationInfo {
		public string ParentName
		{
			get;
			set;
		}
		public string OwnerName
		{
			get;
			set;
		}
		public DockInfoState State
		{
			get;
			set;
		}
		public int Index
		{
			get;
			set;
		}
	}
}
