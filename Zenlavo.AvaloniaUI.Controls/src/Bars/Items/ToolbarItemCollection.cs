/*
 * An observable collection of toolbar items that sets each added item's Holder to the owning
 * holder and clears it again on removal or clear.
 */
using Avalonia.Controls;
using System.Collections.ObjectModel;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Items;
public class ToolbarItemCollection : ObservableCollection<ToolbarItem> {
	IToolbarItemsHolder holder;
	public ToolbarItemCollection(IToolbarItemsHolder holder) {
		this.holder = holder;
	}
	protected override void InsertItem(int index, ToolbarItem item) {
		// An item that is already present is ignored, so inserting a duplicate does nothing.
		if(Contains(item)) return;
		base.InsertItem(index, item);
		item.Holder = holder;
	}
	protected override void RemoveItem(int index) {
		var item = this[index];
		base.RemoveItem(index);
		// Holder is cleared only if it still points here, so an item that has already moved to
		// another holder keeps that holder.
		if(item.Holder == holder)
			item.Holder = null;
	}
	protected override void ClearItems() {
		var list = this.ToList();
		base.ClearItems();
		foreach(var item in list) {
			item.Holder = null;
		}
	}
}
