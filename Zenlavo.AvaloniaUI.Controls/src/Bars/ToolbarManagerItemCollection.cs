using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.Bars;
/// <summary>
/// Keeps each item's Manager in step with membership: added items get this collection's manager,
/// and removed or replaced items get null.
/// </summary>
public class ToolbarManagerItemCollection : System.Collections.ObjectModel.ObservableCollection<ToolbarItem> {
	public ToolbarManagerItemCollection(ToolbarManager manager) {
		Manager = manager;
	}
	public ToolbarManager Manager { get; private set; }
	protected override void ClearItems() {
		// Clear raises a Reset notification that carries no OldItems, so the items are copied
		// first and released here by hand.
		var items = this.ToArray();
		base.ClearItems();
		foreach(ToolbarItem item in items)
			item.Manager = null;
	}
	protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
		base.OnCollectionChanged(e);
		// Old items are handled before new ones. For a replace that puts back the same item, the
		// item ends up with Manager set.
		if(e.OldItems != null)
			foreach(ToolbarItem item in e.OldItems)
				item.Manager = null;
		if(e.NewItems != null)
			foreach(ToolbarItem item in e.NewItems)
				item.Manager = Manager;
	}
}
