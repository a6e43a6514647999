/*
 * Shows an auto-hide group's items as tabs in toggle selection mode. Once it is in the visual
 * tree, its SelectedItems is bound to the AutoHideGroup SelectedItems of the dock item attached to
 * it. Each item gets an AutoHideGroupItem container that carries its dock item and wraps it in a
 * TabItemControlWrapper; clearing the container undoes both. The read-only Orientation is
 * recomputed whenever the Placement property changes.
 */
using System.Collections;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class AutoHideGroupItemsControl : MxTabStrip {
		Orientation orientation;
		public static readonly DirectProperty<AutoHideGroupItemsControl, Orientation> OrientationProperty;
		static AutoHideGroupItemsControl() {
			// The setter is private, so the value only flows out of the control, which is why the
			// binding mode defaults to OneWay.
			OrientationProperty = AvaloniaProperty.RegisterDirect<AutoHideGroupItemsControl, Orientation>("Orientation", o => o.Orientation, defaultBindingMode: BindingMode.OneWay);
			// The handler listens to the inherited Placement property and reads its new value as a
			// Dock in OnDockChanged.
			AvaloniaObjectExtensions.AddClassHandler(MxTabStrip.PlacementProperty.Changed, (AutoHideGroupItemsControl o, AvaloniaPropertyChangedEventArgs e) => {
				o.OnDockChanged(e);
			});
		}
		public AutoHideGroupItemsControl() : base() {
			SelectionMode = SelectionMode.Toggle;
			Classes.Add(DockingClasses.AutoHideGroupItemsControl);
		}
		public Orientation Orientation {
			get => this.orientation;
			private set => SetAndRaise(OrientationProperty, ref this.orientation, value);
		}
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			var dockItem = DockManager.GetDockItem(this);
			// If no dock item is attached, no selection binding is created.
			if (dockItem != null) {
				Bind(SelectingItemsControl.SelectedItemsProperty, new PropertySubscriber<IList>(this, dockItem, AutoHideGroup.SelectedItemsProperty));
			}
		}
		protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
			base.PrepareContainerForItemOverride(container, item, index);
			if (container is AutoHideGroupItem tabItem) {
				// An item that is not a DockItemBase still gets a container, but its dock item is
				// null and no wrapper is made.
				var dockItem = item as DockItemBase;
				DockManager.SetDockItem(tabItem, dockItem);
				if (dockItem != null)
					tabItem.Content = new TabItemControlWrapper(dockItem);
			}
		}
		protected override void ClearContainerForItemOverride(Control element) {
			base.ClearContainerForItemOverride(element);
			if (element is AutoHideGroupItem tabItem) {
				tabItem.ClearValue(ContentControl.ContentProperty);
				// The local value holding the wrapper is cleared first, then content is set to
				// null at Style priority, so a later local value can still override it.
				tabItem.SetValue(ContentControl.ContentProperty, null, BindingPriority.Style);
				DockManager.SetDockItem(tabItem, null);
			}
		}
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
			// Items that are already AutoHideGroupItem controls are used as their own containers;
			// every other item gets a new one.
			return NeedsContainer<AutoHideGroupItem>(item, out recycleKey);
		}
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
			return new AutoHideGroupItem();
		}
		void OnDockChanged(AvaloniaPropertyChangedEventArgs e) {
			Dock dock = (Dock)e.NewValue;
			// For example, Top or Bottom gives Horizontal, and Left or Right gives Vertical.
			Orientation = dock == Dock.Left || dock == Dock.Right ? Orientation.Vertical : Orientation.Horizontal;
		}
	}
}
