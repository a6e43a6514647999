/*
 * Tabbed dock group that is a document host by default, with top tabs, a scrolling strip shown
 * even for one child, and close buttons on every tab. After insertion, removal or a change of
 * visible items, it has the affected document host root recompute the last document host.
 * LastVisibleDocumentHost, when set, keeps the group visible even when the base rule would hide
 * it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DocumentGroup : TabbedGroup {
	static readonly DirectProperty<DocumentGroup, bool> LastVisibleDocumentHostProperty;
	protected internal override void AfterRemove(DockGroup oldParent) {
		base.AfterRemove(oldParent);
		UpdateLastDocumentHost(oldParent);
	}
	void UpdateLastDocumentHost(DockGroup group) {
		// Prefers the given group's document host root and falls back to this group's own parent;
		// with neither, nothing is recomputed.
		var source = group.GetDocumentHostRoot() ?? DockParent;
		if (source == null)
			return;
		source.UpdateLastDocumentHost();
	}
	bool lastVisibleDocumentHost;
	internal bool LastVisibleDocumentHost { 
		get => lastVisibleDocumentHost; 
		set => SetAndRaise(LastVisibleDocumentHostProperty, ref lastVisibleDocumentHost, value); 
	}
	static DocumentGroup() {
		LastVisibleDocumentHostProperty = AvaloniaProperty.RegisterDirect<DocumentGroup, bool>(nameof(LastVisibleDocumentHost), x => x.LastVisibleDocumentHost, (x, v) => x.LastVisibleDocumentHost = v);
		TabStripPlacementProperty.OverrideDefaultValue<DocumentGroup>(Dock.Top);
		TabStripLayoutTypeProperty.OverrideDefaultValue<DocumentGroup>(TabStripLayoutType.Scroll);
		ShowTabStripForSingleChildProperty.OverrideDefaultValue<DocumentGroup>(true);
		CloseButtonShowModeProperty.OverrideDefaultValue<DocumentGroup>(TabControlCloseButtonShowMode.InAllTabs);
		DockGroup.IsDocumentHostProperty.OverrideDefaultValue<DocumentGroup>(true);
		// Re-evaluates visibility whenever the flag flips, since GetActualIsVisible reads it.
		AvaloniaObjectExtensions.AddClassHandler<DocumentGroup>(LastVisibleDocumentHostProperty.Changed, (x, e) => x.UpdateActualIsVisible());
	}
	private protected override Boolean GetActualIsVisible() => base.GetActualIsVisible() || LastVisibleDocumentHost;
	private protected override void OnVisibleItemsChanged(AvaloniaPropertyChangedEventArgs e) {
		base.OnVisibleItemsChanged(e);
		if (DockParent != null)
			UpdateLastDocumentHost(DockParent);
	}
	/// <summary>
	/// Reuses TabbedGroup styles and templates.
	/// </summary>
	protected override Type StyleKeyOverride => typeof(TabbedGroup);
	protected internal override void AfterInsert(DockGroup newParent) {
		base.AfterInsert(newParent);
		UpdateLastDocumentHost(newParent);
	}
}
