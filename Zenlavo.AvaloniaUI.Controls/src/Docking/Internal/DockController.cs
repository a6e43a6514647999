using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockController {
        /// <summary>
        /// The one auto-hide pane this controller last expanded, or null; ExpandAutoHidePanel
        /// collapses it before expanding another, so at most one is tracked as expanded.
        /// </summary>
        DockItemBase expandedItem;
        public DockController(DockManager dockManager) {
            DockManager = dockManager;
        }
        public DockManager DockManager { get; }
        /// <summary>
        /// Returns false off desktop platforms or when a starting handler cancels. The item is
        /// detached from its parent, and a document pane is first wrapped in a new DocumentGroup
        /// that copies the old DocumentGroup's tab settings. The result goes into a new FloatGroup,
        /// which is added to FloatGroups, and the old parent is then offered for pruning.
        /// </summary>
        public bool Float(DockItemBase item) {
            if (!PlatformHelper.IsDesktop()) return false;
            if (!DockManager.RaiseDockOperationStarting(DockOperation.Float, item)) return false;
            using(DockManager.BeginUpdate(true)) {
                // A null resource is allowed in a using statement, so the parent's dock info is
                // locked only when the item is docked.
                using(item.IsDocked() ? item.DockParent?.LockDockInfo() : null) {
                    var dockedItem = item;
                    var oldParent = item.DockParent;
                    var oldParents = new List<DockGroup?>() { oldParent };
                    // oldParent was captured before this removal, so the tab settings, float size
                    // and location can still be read from it.
                    item.ParentCollectionAccessor?.Remove(item);
                    var floatGroup = CreateGroup<FloatGroup>();
                    if(dockedItem is DocumentPane) {
                        var documentGroup = CreateGroup<DocumentGroup>();
                        if(oldParent is DocumentGroup oldDocumentGroup) {
                            documentGroup.CloseButtonShowMode = oldDocumentGroup.CloseButtonShowMode;
                            documentGroup.TabStripPlacement = oldDocumentGroup.TabStripPlacement;
                            documentGroup.TabStripLayoutType = oldDocumentGroup.TabStripLayoutType;
                        }
                        documentGroup.Add(dockedItem);
                        // From here dockedItem is the wrapper group, while item (the pane itself)
                        // is still what gets sized and reported in the completed event.
                        dockedItem = documentGroup;
                    }
                    UpdateFloatBounds(item, oldParent, floatGroup);
                    floatGroup.Add(dockedItem);
                    DockManager.FloatGroups.Add(floatGroup);
                    RemoveGroupsIfNeeded(oldParents.OfType<DockGroup>());
                }
            }
            DockManager.RaiseDockOperationCompleted(DockOperation.Float, item);
            return true;
        }
        public bool FloatAll(DockGroup group) {
            if (!PlatformHelper.IsDesktop()) return false;
            var result = group;
            if (!DockManager.RaiseDockOperationStarting(DockOperation.Float, group)) return false;
            using(DockManager.BeginUpdate(true)) {
                using(group.IsDocked() ? group.LockDockInfo() : null) {
                    // BoxItemsIntoGroup clears group and gives the new group the same orientation.
                    result = group is DocumentGroup ? BoxItemsIntoGroup<DocumentGroup>(group) : BoxItemsIntoGroup<TabbedGroup>(group);
                    var groupToRemove = new List<DockGroup> { group };
                    var floatGroup = CreateGroup<FloatGroup>();
                    if (group is DocumentGroup oldDocumentGroup && result is DocumentGroup newDocumentGroup) {
                        newDocumentGroup.CloseButtonShowMode = oldDocumentGroup.CloseButtonShowMode;
                        newDocumentGroup.TabStripPlacement = oldDocumentGroup.TabStripPlacement;
                        newDocumentGroup.TabStripLayoutType = oldDocumentGroup.TabStripLayoutType;
                    }
                    // group serves as both the item and the old parent, so its own bounds give the
                    // float size unless FloatWidth or FloatHeight is set on it.
                    UpdateFloatBounds(group, group, floatGroup);
                    floatGroup.Add(result);
                    DockManager.FloatGroups.Add(floatGroup);
                    RemoveGroupsIfNeeded(groupToRemove.OfType<DockGroup>());
                }
            }
            DockManager.RaiseDockOperationCompleted(DockOperation.Float, result);
            return true;
        }
        /// <summary>
        /// Refuses an item that already sits in an AutoHideGroup. Every DockPane that Accept visits
        /// is detached from its own parent, and all of them go into one new AutoHideGroup on the
        /// side given by GetActualDockPosition. The completed event is raised in finally, even if a
        /// step throws.
        /// </summary>
        public bool Hide(DockItemBase item) {
            if(item.DockParent is AutoHideGroup || !DockManager.RaiseDockOperationStarting(DockOperation.Hide, item)) return false;
            using(DockManager.BeginUpdate(true)) {
                try {
                    // Read before any pane is detached, so it still reflects the current
                    // placement.
                    var dockPosition = DockHelper.GetActualDockPosition(item);
                    var panes = new List<DockItemBase>();
                    item.Accept(x => {
                        if(x is DockPane)
                            panes.Add(x);
                    });
                    foreach(var pane in panes) {
                        // The lock condition tests item, not the pane, but it locks the pane's own
                        // parent.
                        using(item.IsDocked() ? pane.DockParent?.LockDockInfo() : null) {
                            pane.ParentCollectionAccessor?.Remove(pane);
                        }
                    }
                    var autoHideGroup = CreateGroup<AutoHideGroup>();
                    autoHideGroup.Dock = dockPosition;
                    autoHideGroup.AddRange(panes.ToArray());
                    DockManager.AutoHideGroups.Add(autoHideGroup);
                } finally {
                    DockManager.RaiseDockOperationCompleted(DockOperation.Hide, item);
                }
                return true;
            }
        }
        /// <summary>
        /// Docks an item back where its history says it was. The completed event is raised in
        /// finally, even when DockCore throws.
        /// </summary>
        public bool Dock(DockItemBase item) {
            if(!DockManager.RaiseDockOperationStarting(DockOperation.Dock, item)) return false;
            try {
                return DockCore(item);
            } finally {
                DockManager.RaiseDockOperationCompleted(DockOperation.Dock, item);
            }
        }
        /// <summary>
        /// For each item Accept visits, except auto-hide and float groups, this takes the first
        /// Docked entry in DockHistory. If that parent is still docked, the item is added back to
        /// it. Otherwise FindDockInfo climbs the parent's own history to a docked ancestor and
        /// inserts at that entry. A restored item has all its history entries disabled and removed,
        /// and their parents are queued for pruning. Items with no usable history go to the dock
        /// root.
        /// </summary>
        bool DockCore(DockItemBase item) {
            using(DockManager.BeginUpdate(true)) {
                var itemsToDock = new List<DockItemBase>();
                item.Accept(x => {
                    if(!(x is AutoHideGroup) && !(x is FloatGroup))
                        itemsToDock.Add(x);
                });
                // Captured before anything moves, so the pane selected in the auto-hide group can
                // be reselected in its tab group at the end.
                var selectedItem = (item as AutoHideGroup)?.SelectedItems.Cast<DockItemBase>().FirstOrDefault();
                var itemsToSelect = new List<DockItemBase>();
                var groupsToRemove = new List<DockGroup?>();
                foreach(var itemToDock in itemsToDock) {
                    var oldDockInfo = itemToDock.DockHistory.FirstOrDefault(x => x.State == DockInfoState.Docked);
                    if(oldDockInfo != null) {
                        var oldDockParent = oldDockInfo.Parent;
                        if(oldDockParent != null) {
                            if(oldDockParent.IsDocked()) {
                                using(oldDockParent.LockDockInfo()) {
                                    // The current parent is queued before the removal, because
                                    // DockParent is read from the item.
                                    groupsToRemove.Add(itemToDock.DockParent);
                                    itemToDock.ParentCollectionAccessor?.Remove(itemToDock);
                                    oldDockParent.Add(itemToDock);
                                }
                                itemsToSelect.Add(itemToDock);
                                // The ToArray snapshot keeps the loop independent of the removals
                                // it makes on the entries' parents.
                                itemToDock.DockHistory.ToArray().ForEach(x => {
                                    var dockParent = x.Parent;
                                    if(dockParent != null) {
                                        dockParent.ItemDockInfo?.Disable(itemToDock);
                                        dockParent.ItemDockInfo?.Remove(x);
                                        groupsToRemove.Add(dockParent);
                                    }
                                });
                            } else {
                                // Example: a pane's Docked entry points to group G, which is no
                                // longer docked, and G's own Docked entry points to docked group
                                // H. FindDockInfo returns G's entry, so the pane takes G's former
                                // slot in H.
                                var newOldDockInfo = FindDockInfo(oldDockInfo, x => x.Parent.IsDocked());
                                if(newOldDockInfo != null) {
                                    oldDockParent = newOldDockInfo.Parent;
                                    using(oldDockParent.LockDockInfo()) {
                                        groupsToRemove.Add(itemToDock.DockParent);
                                        itemToDock.ParentCollectionAccessor?.Remove(itemToDock);
                                        oldDockParent.Insert(newOldDockInfo, itemToDock);
                                        itemToDock.DockHistory.ToArray().ForEach(x => {
                                            var dockParent = x.Parent;
                                            if(dockParent != null) {
                                                dockParent.ItemDockInfo?.Disable(itemToDock);
                                                dockParent.ItemDockInfo?.Remove(x);
                                                groupsToRemove.Add(dockParent);
                                            }
                                        });
                                    }
                                    itemsToSelect.Add(itemToDock);
                                }
                            }
                        }
                    }
                }
                // Restored panes have already left the auto-hide group, so any remaining items had
                // no docked place to return to.
                if(item is AutoHideGroup autoHideGroup && autoHideGroup.Items.Any()) {
                    var tabbedGroup = BoxItemsIntoGroup<TabbedGroup>(autoHideGroup);
                    // The leftovers are boxed into a TabbedGroup and docked into the root on the
                    // side that the auto-hide group's Dock maps to.
                    DockCore(tabbedGroup, DockManager.EnsureDockRoot()!, autoHideGroup.Dock.ToDockType());
                } else {
                    foreach(var i in itemsToDock.Except(itemsToSelect)) {
                        var itemToDockGroup = i as DockGroup;
                        if(itemToDockGroup is null || !itemToDockGroup.IsAutoGenerated) {
                            if (!i.DockParent.IsDocked())
                                DockCore(i, DockManager.EnsureDockRoot()!, DockType.Fill);
                        }
                    }
                }
                // The active item is passed as well, so if it sits in a TabbedGroup it becomes
                // that group's selected tab; null entries are ignored.
                SelectInTabbedGroup(selectedItem, DockManager.ActiveDockItem!);
                RemoveGroupsIfNeeded(groupsToRemove.OfType<DockGroup>());
                return true;
            }
        }
        /// <summary>
        /// A non-group target without a parent has no container to dock into or beside, so the call
        /// is refused.
        /// </summary>
        public bool Dock(DockItemBase item, DockItemBase target, DockType dockType) {
            if(!(target is DockGroup) && target.DockParent == null) return false;
            if(!DockManager.RaiseDockOperationStarting(DockOperation.Dock, item)) return false;
            try {
                return DockCore(item, target, dockType);
            } finally {
                DockManager.RaiseDockOperationCompleted(DockOperation.Dock, item);
            }
        }
        /// <summary>
        /// Queues the old parent and the item itself (if it is a group) for pruning. An
        /// AutoHideGroup or FloatGroup is never placed directly: a single child is docked by
        /// itself, and several children are boxed into a plain DockGroup. Fill goes through
        /// DockToFill, and every other type through DockToDockType. When the target is docked, the
        /// moved items' history entries are disabled, and entries for any parent other than the new
        /// one are removed.
        /// </summary>
        protected internal virtual bool DockCore(DockItemBase item, DockItemBase target, DockType dockType) {
            using(DockManager.BeginUpdate(true)) {
                var oldParent = item.DockParent;
                var oldItem = item as DockGroup;
                var groupsToRemove = new List<DockGroup?>() { oldParent, oldItem };
                if (oldItem is AutoHideGroup || oldItem is FloatGroup) {
                    // Example: a FloatGroup holding one pane docks just that pane. The emptied
                    // FloatGroup was queued as oldItem and is pruned at the end.
                    item = oldItem.Items.Count > 1 ? BoxItemsIntoGroup<DockGroup>(oldItem) : oldItem.Items[0];
                }
                var itemsToDock = new List<DockItemBase>();
                item.Accept(x => {
                    if(x is DockGroup group)
                        groupsToRemove.Add(group);
                    itemsToDock.Add(x);
                });
                // Detached only after Accept has queued every group in the moved subtree.
                item.ParentCollectionAccessor?.Remove(item);
                if(dockType == DockType.Fill) {
                    DockToFill(item, target);
                } else {
                    DockToDockType(item, target, dockType);
                }
                if(target.IsDocked()) {
                    itemsToDock.ForEach(x => {
                        x.DockHistory.ToArray().ForEach(dockInfo => {
                            var dockParent = dockInfo.Parent;
                            if(dockParent != null) {
                                dockParent.ItemDockInfo?.Disable(x);
                                // The entry for the item's new parent is kept (only disabled), so
                                // that parent is not queued for pruning.
                                if(dockParent != x.DockParent) {
                                    dockParent.ItemDockInfo?.Remove(dockInfo);
                                    groupsToRemove.Add(dockParent);
                                }
                            }
                        });
                    });
                }
                RemoveGroupsIfNeeded(groupsToRemove.OfType<DockGroup>());
                return true;
            }
        }
        /// <summary>
        /// Panes are moved to ClosedPanes, and a group closes every pane inside it; any other item
        /// type leaves the result false. The active item and its parent are captured before
        /// closing, so DockManager can pick a new active item afterwards.
        /// </summary>
        public bool Close(DockItemBase item) {
            var pane = item as DockPane;
            // && binds tighter than ||, so the starting event is raised only for an item that is
            // not an already closed pane.
            if(pane != null && DockManager.ClosedPanes.Contains(pane) || !DockManager.RaiseDockOperationStarting(DockOperation.Close, item)) return false;
            var result = false;
            try {
                using(DockManager.BeginUpdate(true)) {
                    var activeItem = DockManager.ActiveDockItem;
                    var activeItemParent = activeItem?.DockParent;
                    if(pane != null) {
                        result = ClosePane(pane);
                    } else if(item is DockGroup group) {
                        result = CloseGroup(group);
                    }
                    CheckActiveItemOnClose(activeItem, activeItemParent);
                }
            } finally {
                DockManager.RaiseDockOperationCompleted(DockOperation.Close, item);
            }
            return result;
        }
        /// <summary>
        /// Only a pane in ClosedPanes can be restored. History is walked from the last entry to the
        /// first. The first entry whose parent is still attached takes the pane back. For a
        /// detached parent, the item is removed from that parent's dock info, and FindDockInfo
        /// climbs to an attached ancestor whose entry gives the insert position. If no entry works,
        /// the pane is floated, and the result is then Float's result.
        /// </summary>
        public bool Restore(DockItemBase item) {
            using(DockManager.BeginUpdate(true)) {
                if(!(item is DockPane pane) || !DockManager.ClosedPanes.Contains(pane)) return false;
                DockManager.ClosedPanes.Remove(pane);
                foreach(var dockInfo in item.DockHistory.Reverse().ToList()) {
                    var group = dockInfo.Parent;
                    if(group != null && group.IsAttached()) {
                        using(group.LockDockInfo()) {
                            group.Add(item);
                            // Leaving the loop from inside the using still disposes the lock
                            // first.
                            break;
                        }
                    } else {
                        dockInfo.Parent?.ItemDockInfo.RemoveItem(item);
                        var oldDockInfo = FindDockInfo(dockInfo, x => x.Parent.IsAttached());
                        var parent = oldDockInfo?.Parent;
                        if(oldDockInfo != null && parent != null) {
                            using(parent.LockDockInfo()) {
                                parent.Insert(oldDockInfo, item);
                                break;
                            }
                        }
                    }
                }
                return item.DockParent != null || Float(item);
            }
        }
        /// <summary>
        /// Unlike Close, this deletes every history entry in the subtree and does not add the item
        /// to ClosedPanes, so Restore cannot bring it back. It raises no dock operation events and
        /// returns false for an item with no parent collection.
        /// </summary>
        public bool Remove(DockItemBase item) {
            if(item.ParentCollectionAccessor is null)
                return false;
            using(DockManager.BeginUpdate(true)) {
                var activeItem = DockManager.ActiveDockItem;
                var activeItemParent = activeItem?.DockParent;
                var groupsToRemove = new List<DockGroup?>();
                item.Accept(x => {
                    x.DockHistory.ToArray().ForEach(dockInfo => {
                        var dockParent = dockInfo.Parent;
                        if(dockParent != null) {
                            dockParent.ItemDockInfo?.Disable(x);
                            dockParent.ItemDockInfo?.Remove(dockInfo);
                            groupsToRemove.Add(dockParent);
                        }
                    });
                });
                // The direct parent is queued even when the item has no history entry for it.
                if(item.DockParent != null)
                    groupsToRemove.Add(item.DockParent);
                item.ParentCollectionAccessor?.Remove(item);
                RemoveGroupsIfNeeded(groupsToRemove);
                CheckActiveItemOnClose(activeItem, activeItemParent);
            }
            return true;
        }
        /// <summary>
        /// Docks item into a new DocumentGroup beside target, inside a document host. The parent is
        /// the target itself when it is a DocumentGroup, or the target pane's parent when that is
        /// one. Without an existing host root, either that parent is boxed into a new DockGroup
        /// that keeps its size, or a new DockGroup is docked beside target; the new group becomes
        /// the host. The starting event is raised inside the update scope here, and the final step
        /// calls the core overload so the events fire only once.
        /// </summary>
        protected internal virtual bool DockAsDocumentHost(DockItemBase item, DockItemBase target, DockType dockType) {
            if(dockType == DockType.Fill || !(target is DockGroup) && target.DockParent == null) return false;
            using(DockManager.BeginUpdate(true)) {
                if(!DockManager.RaiseDockOperationStarting(DockOperation.Dock, item)) return false;
                try {
                    DockGroup dockGroup;
                    var parent = (target is DockPane ? target.DockParent : target) as DocumentGroup;
                    var root = parent != null ? parent.DockParent?.GetDocumentHostRoot() : target.GetDocumentHostRoot();
                    if(root is null) {
                        if(parent != null) {
                            var container = parent.DockParent;
                            dockGroup = BoxIntoGroup<DockGroup>(parent);
                            if(container != null) {
                                // The size along the container's orientation (width when
                                // horizontal, height when vertical) moves to the wrapper, so it
                                // keeps the slot parent had.
                                var property = container.Orientation == Orientation.Horizontal ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty;
                                dockGroup.SetValue(property, parent.GetValue(property));
                            }
                        } else {
                            dockGroup = CreateGroup<DockGroup>();
                            DockToDockType(dockGroup, target, dockType);
                        }
                        dockGroup.IsDocumentHost = true;
                    } else
                        dockGroup = root;
                    // Unless free layout is allowed, the host's orientation always follows the
                    // dock direction.
                    if(!DockManager.AllowFreeDocumentLayout)
                        dockGroup.Orientation = dockType.ToOrientation();
                    var documentGroup = CreateGroup<DocumentGroup>();
                    if(parent != null) {
                        documentGroup.CloseButtonShowMode = parent.CloseButtonShowMode;
                        documentGroup.TabStripPlacement = parent.TabStripPlacement;
                        documentGroup.TabStripLayoutType = parent.TabStripLayoutType;
                        // The new DocumentGroup copies the neighbour's tab settings and is placed
                        // beside it; with no neighbour it simply fills the host.
                        DockToDockType(documentGroup, parent, dockType);
                    } else {
                        DockToFill(documentGroup, dockGroup);
                    }
                    DockCore(item, documentGroup, DockType.Fill);
                } finally {
                    DockManager.RaiseDockOperationCompleted(DockOperation.Dock, item);
                }
                return true;
            }
        }
        /// <summary>
        /// Works only for items inside an AutoHideGroup. It collapses the previously expanded item,
        /// makes sure the item is selected, and records it as expanded. The expand request goes to
        /// the auto-hide element for that side; when that element is null, only the selection and
        /// the field change.
        /// </summary>
        public bool ExpandAutoHidePanel(DockItemBase item) {
            if (item.DockParent is not AutoHideGroup autoHideGroup)
                return false;
            if(expandedItem != null) {
                CollapseAutoHidePanel(expandedItem);
            }
            if(!autoHideGroup.SelectedItems.Contains(item)) {
                autoHideGroup.SelectedItems.Add(item);
            }
            expandedItem = item;
            var dock = autoHideGroup.Dock;
            DockManager.AutoHideElements[dock].Item2?.Expand(item);
            return true;
        }
        /// <summary>
        /// Clears expandedItem even if a different item was the expanded one.
        /// </summary>
        public bool CollapseAutoHidePanel(DockItemBase item) {
            if(item.DockParent is not AutoHideGroup autoHideGroup)
                return false;
            expandedItem = null;
            autoHideGroup.SelectedItems.Remove(item);
            var dock = autoHideGroup.Dock;
            DockManager.AutoHideElements[dock].Item2?.Collapse(item);
            return true;
        }
        /// <summary>
        /// Collapses the expanded panel when a different item is involved, if that item is
        /// auto-hidden, or if it is docked and AutoHideMode is Default.
        /// </summary>
        public void CollapseOtherAutoHidePanels(DockItemBase item) {
            if (expandedItem != null && expandedItem != item && (item.IsAutoHidden() || (!item.IsAutoHidden() && DockManager.AutoHideMode == AutoHideMode.Default)))
                CollapseAutoHidePanel(expandedItem);
        }
        public void CollapseAutoHidePanel() {
            if(expandedItem != null) {
                CollapseAutoHidePanel(expandedItem);
            }
        }
        public void OptimizeLayout() {
            var groupsToRemove = DockManager.GetItems().OfType<DockGroup>().Where(x => x.IsAutoGenerated);
            RemoveGroupsIfNeeded(groupsToRemove.Reverse()!);
        }
        void CheckActiveItemOnClose(DockItemBase? activeItem, DockGroup? activeItemParent) {
            DockManager.CheckActiveItemOnCloseOrHide(activeItem, activeItemParent, true);
        }
        /// <summary>
        /// Selects each non-null item in its TabbedGroup, unless it is already the selected tab.
        /// </summary>
        void SelectInTabbedGroup(params DockItemBase?[] items) {
            foreach (var item in items) {
                if (item == null)
                    continue;
                if(item.DockParent is TabbedGroup tabbedGroup && tabbedGroup.SelectedTabItem != item) {
                    tabbedGroup.Select(item);
                }
            }
        }
        void RemoveGroupsIfNeeded(IEnumerable<DockGroup> groups) {
            var stack = new Stack<DockGroup>(groups);
            while(stack.Count > 0) {
                var currentGroup = stack.Pop();
                // The parent is read before removal, which detaches the group.
                var parent = currentGroup.DockParent;
                if(RemoveGroupIfNeededCore(currentGroup) && parent != null)
                    stack.Push(parent);
            }
            bool RemoveGroupIfNeededCore(DockGroup group) {
                if(!group.IsAutoGenerated || group.Items.Count > 0 || group.ItemDockInfo.Any(x => x.IsActive))
                    return false;
                RemoveGroup(group);
                return true;
            }
        }
        /// <summary>
        /// Closes every pane found by Accept, then offers the group for pruning. It always returns
        /// true.
        /// </summary>
        bool CloseGroup(DockGroup group) {
            var panes = new List<DockPane>();
            group.Accept(x => {
                if(x is DockPane pane) panes.Add(pane);
            });
            panes.ForEach(x => ClosePane(x));
            RemoveGroupsIfNeeded(new[] { group });
            return true;
        }
        /// <summary>
        /// Float and auto-hide groups live in DockManager's top-level collections rather than in a
        /// parent group.
        /// </summary>
        void RemoveGroup(DockGroup group) {
            if(group is FloatGroup floatGroup)
                DockManager.FloatGroups.Remove(floatGroup);
            else if(group is AutoHideGroup autoHideGroup)
                DockManager.AutoHideGroups.Remove(autoHideGroup);
            else
                group.DockParent?.Remove(group);
        }
        /// <summary>
        /// Float and auto-hide parents are pruned at once; any other emptied parent is left for the
        /// caller to prune.
        /// </summary>
        bool ClosePane(DockPane pane) {
            if(DockManager.ClosedPanes.Contains(pane)) return false;
            var parent = pane.DockParent;
            using(parent?.LockDockInfo()) {
                parent?.Remove(pane);
                DockManager.ClosedPanes.Add(pane);
                if (parent is FloatGroup || parent is AutoHideGroup)
                    RemoveGroupsIfNeeded(new DockGroup[] { parent });
                return true;
            }
        }
        static T BoxItemsIntoGroup<T>(DockGroup oldParent) where T : DockGroup, new() {
            var items = oldParent.Items.ToArray();
            oldParent.Clear();
            var root = CreateGroup<T>(oldParent.Orientation);
            root.AddRange(items);
            return root;
        }
        static T BoxIntoGroup<T>(DockItemBase target) where T : DockGroup, new() {
            var parent = target.DockParent;
            var root = CreateGroup<T>();
            var index = parent?.Items.IndexOf(target) ?? 0;
            using(parent?.LockVisibleItems()) {
                parent?.Remove(target);
                root.Add(target);
                parent?.Insert(index, root);
                return root;
            }
        }
        /// <summary>
        /// A non-group target already in a TabbedGroup or AutoHideGroup hands the item to that
        /// group. Otherwise the target is wrapped in a new TabbedGroup that takes over its size. A
        /// TabbedGroup receives only the panes in item's subtree, so nested groups are flattened;
        /// any other group receives item as a whole.
        /// </summary>
        void DockToFill(DockItemBase item, DockItemBase target) {
            if(target is not DockGroup parent) {
                var oldParent = target.DockParent;
                if(oldParent is TabbedGroup || oldParent is AutoHideGroup) {
                    parent = target.DockParent;
                } else {
                    var container = target.DockParent;
                    parent = BoxIntoGroup<TabbedGroup>(target);
                    if(container != null) {
                        var property = container.Orientation == Orientation.Horizontal ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty;
                        parent.SetValue(property, target.GetValue(property));
                    }
                }
            }
            var itemsToDock = new List<DockItemBase>();
            if (parent is TabbedGroup) {
                item.Accept(x => {
                    if(x is DockPane)
                        itemsToDock.Add(x);
                });
            } else {
                itemsToDock.Add(item);
            }
            var tabbedGroup = item as TabbedGroup ?? (item as FloatGroup)?.FloatingRootItem as TabbedGroup;
            // The active item stays selected if it is among those moved. Otherwise the pick is the
            // moved TabbedGroup's selected tab (also when it is a FloatGroup's tabbed root), then
            // the first visible moved item.
            var itemToSelect = (DockManager.ActiveDockItem == null || !itemsToDock.Contains(DockManager.ActiveDockItem)) ? tabbedGroup?.SelectedTabItem ?? itemsToDock.FirstOrDefault(x => x.ActualIsVisible) : DockManager.ActiveDockItem;
            // Each item is detached from its current parent before AddRange places it.
            itemsToDock.ForEach(x => x.DockParent?.Remove(x));
            parent.AddRange(itemsToDock.ToArray());
            SelectInTabbedGroup(itemToSelect);
        }
        /// <summary>
        /// For a group target that is not tabbed, the item goes first or last. If the orientation
        /// must change and the group has more than one item, its children are boxed first. Example:
        /// a horizontal group with three children, docked with a vertical, non-before type, becomes
        /// vertical with [box of three, item]. A target that is a pane or TabbedGroup gets the item
        /// beside it in its parent, nesting a new group when the parent's orientation differs. A
        /// target with no parent gets nothing.
        /// </summary>
        static void DockToDockType(DockItemBase item, DockItemBase target, DockType dockType) {
            var orientation = dockType.ToOrientation();
            if(target is DockGroup targetGroup && !(target is TabbedGroup)) {
                var isBefore = dockType.IsBefore();
                var targetIndex = !isBefore ? 1 : 0;
                if(targetGroup.Orientation != orientation && targetGroup.ItemCount > 1) {
                    using(targetGroup.LockVisibleItems()) {
                        // The box keeps the old orientation, because targetGroup is reoriented
                        // only afterwards.
                        var newTargetGroup = BoxItemsIntoGroup<DockGroup>(targetGroup);
                        newTargetGroup.IsDocumentHost = targetGroup.IsDocumentHost;
                        targetGroup.Add(newTargetGroup);
                    }
                } else if(!isBefore)
                    targetIndex = targetGroup.ItemCount;
                targetGroup.Orientation = orientation;
                targetGroup.Insert(targetIndex, item);
            } else {
                var oldParent = target.DockParent;
                // A pane inside a tab strip is treated as its TabbedGroup, so the item docks
                // beside the whole strip.
                if(oldParent is TabbedGroup) {
                    target = oldParent;
                    oldParent = oldParent.DockParent;
                }
                var groupIndex = !dockType.IsBefore() ? 1 : 0;
                if(oldParent != null) {
                    if(!oldParent.IgnoreOrientation && oldParent.Orientation != orientation && oldParent.ItemCount > 1) {
                        var newParentForTarget = CreateGroup<DockGroup>(orientation);
                        var indexOfTarget = oldParent.Items.IndexOf(target);
                        oldParent.Remove(target);
                        newParentForTarget.Add(target);
                        newParentForTarget.Insert(groupIndex, item);
                        oldParent.Insert(indexOfTarget, newParentForTarget);
                        // The wrapper takes the target's size along the parent's orientation, so
                        // it keeps the target's former slot.
                        var sizeProperty = oldParent.Orientation == Orientation.Horizontal ? DockItemBase.DockWidthProperty : DockItemBase.DockHeightProperty;
                        newParentForTarget.SetValue(sizeProperty, target.GetValue(sizeProperty));
                    } else {
                        oldParent.Orientation = orientation;
                        var indexOfTarget = oldParent.Items.IndexOf(target) + groupIndex;
                        oldParent.Insert(indexOfTarget, item);
                    }
                }
            }
        }
        /// <summary>
        /// Tests the given entry, and on failure moves to the first entry of the same State in its
        /// container's own DockHistory, continuing from that entry's parent. It returns null when
        /// an entry has no container or the container has no matching entry.
        /// </summary>
        static DockInfo? FindDockInfo(DockInfo dockInfo, Predicate<DockInfo> predicate) {
            var oldDockInfo = dockInfo;
            var container = oldDockInfo.Parent;
            var expectedState = oldDockInfo.State;
            while (container != null && oldDockInfo != null) {
                if (predicate(oldDockInfo))
                    return oldDockInfo;
                oldDockInfo = container.DockHistory.FirstOrDefault(x => x.State == expectedState);
                if(oldDockInfo != null)
                    container = oldDockInfo.Parent;
            }
            return null;
        }
        /// <summary>
        /// Every group made here is marked IsAutoGenerated, which is what allows
        /// RemoveGroupsIfNeeded to prune it later.
        /// </summary>
        static T CreateGroup<T>(Orientation orientation = Orientation.Horizontal) where T : DockGroup, new() {
            var group = new T();
            group.IsAutoGenerated = true;
            group.Orientation = orientation;
            return group;
        }
        /// <summary>
        /// Size starts from the old TabbedGroup's bounds (for a tabbed item) or the item's bounds,
        /// and positive FloatWidth/FloatHeight values on the item override it. NaN or non-positive
        /// results leave the float group's size unset. Example: bounds 300x200 with FloatWidth 500
        /// and no FloatHeight give 500x200. A FloatLocation set on the item wins; otherwise the
        /// location comes from the old parent, if any.
        /// </summary>
        void UpdateFloatBounds(DockItemBase dockItem, DockGroup? oldParent, FloatGroup floatGroup) {
            double width, height;
            if (oldParent is TabbedGroup oldTabbedParent)
                (width, height) = oldTabbedParent.Bounds.Size;
            else
                (width, height) = dockItem.Bounds.Size;
            var dockItemFloatWidth = FloatGroup.GetFloatWidth(dockItem);
            if(!double.IsNaN(dockItemFloatWidth) && dockItemFloatWidth > 0)
                width = dockItemFloatWidth;
            var dockItemFloatHeight = FloatGroup.GetFloatHeight(dockItem);
            if(!double.IsNaN(dockItemFloatHeight) && dockItemFloatHeight > 0)
                height = dockItemFloatHeight;
            if(!double.IsNaN(width) && width > 0) {
                floatGroup.FloatWidth = width;
            }
            if(!double.IsNaN(height) && height > 0) {
                floatGroup.FloatHeight = height;
            }
            if(AvaloniaPropertyHelper.IsPropertySet(dockItem, FloatGroup.FloatLocationProperty)) {
                var location = FloatGroup.GetFloatLocation(dockItem);
                floatGroup.FloatLocation = location;
            } else if (oldParent != null) {
                floatGroup.FloatLocation = DockHelper.GetFloatLocation(oldParent);
            }
        }
    }
}
