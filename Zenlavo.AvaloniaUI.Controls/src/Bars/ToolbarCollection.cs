/*
 * Two observable collections keep the Manager back-reference of each member in step with the
 * ToolbarManager that owns the collection. Added items get the collection's Manager and removed
 * items get null. ClearItems is overridden because a reset notification carries no OldItems. The
 * items are copied first, the base clear runs, and then each copied item is detached.
 */
using System.Collections.ObjectModel;
namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class ToolbarCollection : ObservableCollection<Toolbar> {
	public ToolbarCollection(ToolbarManager manager) {
		Manager = manager;
	}
	protected override void ClearItems() {
		var toolbars = this.ToArray();
		base.ClearItems();
		foreach(Toolbar toolbar in toolbars)
			toolbar.Manager = null;
	}
	public ToolbarManager Manager { get; private set; }
	protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
		base.OnCollectionChanged(e);
		// Old items are detached before new ones are attached. For a replace with the same
		// instance, the item therefore ends up pointing at the manager, not at null.
		if(e.OldItems != null) {
			foreach(Toolbar toolbar in e.OldItems)
				toolbar.Manager = null;
		}
		if(e.NewItems != null) {
			foreach(Toolbar toolbar in e.NewItems)
				toolbar.Manager = Manager;
		}
	}
}
public class ToolbarContainerCollection : ObservableCollection<ToolbarContainerControl>	{
	public ToolbarContainerCollection(ToolbarManager manager) {
		Manager = manager;
	}
	protected override void ClearItems() {
		// Copied before clearing because the reset raised by the base clear lists no old items.
		// Without this copy the containers would keep a stale Manager.
		var containers = this.ToArray();
		base.ClearItems();
		foreach(ToolbarContainerControl c in containers)
			c.Manager = null;
	}
	public ToolbarManager Manager { get; private set; }
	protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
		base.OnCollectionChanged(e);
		if(e.OldItems != null) {
			foreach(ToolbarContainerControl c in e.OldItems)
				c.Manager = null;
		}
		if(e.NewItems != null) {
			foreach(ToolbarContainerControl c in e.NewItems)
				c.Manager = Manager;
		}
	}
}
