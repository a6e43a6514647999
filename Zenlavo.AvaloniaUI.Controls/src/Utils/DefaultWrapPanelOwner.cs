/*
 * Answers a wrap panel owner's queries as a flat list with no groups. No item is a group or has
 * children, every parent index is -1, and UpdateParameters does nothing. Only the focused item and
 * its index are stored.
 */
namespace Zenlavo.AvaloniaUI.Controls.Utils;

public class DefaultWrapPanelOwner : IVirtualizingWrapPanelOwner {
	public bool GetIsGroupItem(int itemIndex) => false;
	public int GetGroupChildrenCount(int itemIndex) => 0;
	public bool GetIsGroupExpanded(int itemIndex) => false;
	public int GetParentIndex(int itemIndex) => -1;
	public int GetFirstChildIndex(int itemIndex) => 0;
	public int GetIndexInParent(int itemIndex) => 0;
	public bool GetHasGroups() => false;

	public object FocusedItem { get; set; }
	public int FocusedItemIndex { get; set; }

	public void UpdateParameters(VirtualizingWrapPanel panel) { }
}
