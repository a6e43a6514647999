/*
 * Hosts a virtualizing wrap-panel list whose Items may hold group records (IListViewGroup) laid
 * out inline with their children, and keeps per-index selection and focus state for it. Selection
 * lives in two index-keyed dictionaries, one for plain items and one for groups. SetSelected
 * writes them, cascades a group's selection down to its children, recomputes ancestor group flags
 * upward and mirrors plain items into the SelectedItems list, whose own edits flow back through
 * SelectedItemsCollectionChanged. Each selection path takes a counted lock, and SelectionChanged
 * fires once, after realized containers are refreshed, when the outermost lock is released.
 * Inserts and removals in Items shift the dictionary keys so that flags stay with their items, and
 * the panel reads the group structure back through the IVirtualizingWrapPanelOwner members.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Collections.Pooled;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ListViewControl : ItemsControl, IVirtualizingWrapPanelOwner {
        /// <summary>
        /// Two-way direct property where -1 means no item is focused; OnFocusedItemIndexChanged
        /// keeps FocusedItem in step with it.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, int> FocusedItemIndexProperty = AvaloniaProperty.RegisterDirect<ListViewControl, int>(
            nameof(FocusedItemIndex),
            p => p.FocusedItemIndex,
            (p, val) => p.FocusedItemIndex = val,
            -1,
            BindingMode.TwoWay);
        /// <summary>
        /// Kept in step with FocusedItemIndex by OnFocusedItemChanged; the two handlers set each
        /// other, and the cycle stops because SetAndRaise raises nothing when the value is
        /// unchanged.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, object> FocusedItemProperty =
                AvaloniaProperty.RegisterDirect<ListViewControl, object>(nameof(FocusedItem), p => p.FocusedItem, (p, val) => p.FocusedItem = val, null, BindingMode.TwoWay);
        /// <summary>
        /// These layout properties are shared with VirtualizingWrapPanel through AddOwner, and
        /// OnPropertyChanged pushes their values onto the realized panel.
        /// </summary>
        public static readonly StyledProperty<double> ItemIndentProperty = VirtualizingWrapPanel.ItemIndentProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<double> ItemWidthProperty = VirtualizingWrapPanel.ItemWidthProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<double> ItemHeightProperty = VirtualizingWrapPanel.ItemHeightProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<double> GroupWidthProperty = VirtualizingWrapPanel.GroupWidthProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<double> GroupHeightProperty = VirtualizingWrapPanel.GroupHeightProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<ListViewItemLayoutMode> ItemLayoutModeProperty = VirtualizingWrapPanel.ItemLayoutModeProperty.AddOwner<ListViewControl>();

        /// <summary>
        /// Changing the mode clears the whole selection in OnPropertyChanged. In None, SetSelected
        /// refuses to select but still allows deselecting.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, ListViewItemSelectionMode> SelectionModeProperty =
                AvaloniaProperty.RegisterDirect<ListViewControl, ListViewItemSelectionMode>(
                        "SelectionMode",
                        p => p.SelectionMode,
                        (p, val) => p.SelectionMode = val,
                        unsetValue: ListViewItemSelectionMode.None,
                        defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Makes this control another owner of ListBox's SelectedItems property, backed by the
        /// selectedItems field through the accessors below.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, IList?> SelectedItemsProperty =
                ListBox.SelectedItemsProperty.AddOwner<ListViewControl>(
                        o => o.SelectedItems,
                        (o, v) => o.SelectedItems = v);
        public static readonly StyledProperty<string> ItemClassProperty = VirtualizingWrapPanel.ItemClassProperty.AddOwner<ListViewControl>();
        public static readonly StyledProperty<string> GroupClassProperty = VirtualizingWrapPanel.GroupClassProperty.AddOwner<ListViewControl>();
        /// <summary>
        /// Direct routing: OnItemClickCore raises it on this control only, so it does not bubble to
        /// ancestors.
        /// </summary>
        public static readonly RoutedEvent<ListViewItemClickEventArgs> ItemClickEvent = RoutedEvent.Register<ListViewControl, ListViewItemClickEventArgs>(nameof(ItemClick),
            RoutingStrategies.Direct);
        /// <summary>
        /// List of selected data objects, mirroring the itemsSelection entries that hold true; this
        /// class adds only non-group items to it. The SelectedItems getter creates it on first
        /// read.
        /// </summary>
        private IList selectedItems;
        /// <summary>
        /// Subscription to change notifications of the current selectedItems list; it is disposed
        /// whenever the list is replaced.
        /// </summary>
        private NotificationController selectedItemsNotificationController;
        /// <summary>
        /// Set while ClearSelection runs because SelectedItems itself was reset, so ClearSelection
        /// leaves that list alone instead of clearing it again.
        /// </summary>
        protected bool suppressModifySelectedItems;
        public event EventHandler<ListViewItemClickEventArgs> ItemClick {
            add => AddHandler<ListViewItemClickEventArgs>(ItemClickEvent, value);
            remove => RemoveHandler<ListViewItemClickEventArgs>(ItemClickEvent, value);
        }
        /// <summary>
        /// The getter creates an ObservableCollection on first read, subscribes to it and fills it
        /// with the items already selected. The setter moves the subscription to the new list and
        /// appends the currently selected items to it; assigning null only drops the subscription,
        /// and the next read creates a fresh list.
        /// </summary>
        public IList? SelectedItems {
            get {
                if(selectedItems == null) {
                    selectedItems = CreateDefaultSelectedItemsCollection();
                    SubscribeSelectedItems(selectedItems);
                    UpdateSelectedItemsSource();
                }
                return selectedItems;
            }
            set {
                UnsubscribeSelectedItems(selectedItems);
                selectedItems = value;
                SubscribeSelectedItems(selectedItems);
                OnSelectedItemsChanged();
            }
        }
        /// <summary>
        /// Appends Items[i] for each index from GetSelectedIndices without clearing the list first.
        /// Example: with indices 1 and 4 flagged, Items[1] and Items[4] are added in the
        /// dictionary's enumeration order.
        /// </summary>
        void UpdateSelectedItemsSource() {
            if(selectedItems == null)
                return;
            int[] sourceIndices = GetSelectedIndices();
            for(int i = 0; i < sourceIndices.Length; i++) {
                selectedItems.Add(Items[sourceIndices[i]]);
            }
        }
        void OnSelectedItemsChanged() {
            UpdateSelectedItemsSource();
        }
        IList CreateDefaultSelectedItemsCollection()
            => new ObservableCollection<object>();
        /// <summary>
        /// Disposes the current notification subscription, if any.
        /// </summary>
        void UnsubscribeSelectedItems(IList? items) {
            if(selectedItemsNotificationController != null) {
                selectedItemsNotificationController.Dispose();
                selectedItemsNotificationController = null;
            }
        }
        /// <summary>
        /// Routes the list's change notifications to SelectedItemsCollectionChanged through
        /// NotificationController; a null list leaves nothing subscribed.
        /// </summary>
        void SubscribeSelectedItems(IList? items) {
            if(items == null)
                return;
            selectedItemsNotificationController = NotificationController.Create(items, SelectedItemsCollectionChanged, null);
        }
        /// <summary>
        /// Applies edits made to SelectedItems back to the index dictionaries. Reset clears the
        /// whole selection; otherwise removed objects are deselected and added objects selected,
        /// found with Items.IndexOf, so an object not in Items is ignored. SetItemSelectedCore adds
        /// an object only when the list lacks it, so an object the caller has just added is not
        /// added a second time.
        /// </summary>
        void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // The suppress flag keeps ClearSelection from clearing SelectedItems, which has just
            // been reset, once more.
            if(e.Action == NotifyCollectionChangedAction.Reset) {
                suppressModifySelectedItems = true;
                try {
                    ClearSelection();
                }
                finally {
                    suppressModifySelectedItems = false;
                }
                return;
            }
            if(e.OldItems != null) {
                foreach(object? item in e.OldItems) {
                    // IndexOf returns the first position of the object, so an object that appears
                    // twice in Items maps to its first index.
                    int itemIndex = Items.IndexOf(item);
                    if(itemIndex < 0)
                        continue;
                    SetSelected(itemIndex, false);
                }
            }
            if(e.NewItems != null) {
                foreach(object? item in e.NewItems) {
                    int itemIndex = Items.IndexOf(item);
                    if(itemIndex < 0)
                        continue;
                    // Group records are not selected from this list; a group is flagged only
                    // through SetSelected on its index or by a click.
                    if(!WrapPanelOwner.GetIsGroupItem(itemIndex))
                        SetSelected(itemIndex, true);
                }
            }
        }
        public string ItemClass {
            get => GetValue(ItemClassProperty);
            set => SetValue(ItemClassProperty, value);
        }
        public string GroupClass {
            get => GetValue(GroupClassProperty);
            set => SetValue(GroupClassProperty, value);
        }
        /// <summary>
        /// Backing field of the direct property; the default None means nothing can be selected
        /// until another mode is set.
        /// </summary>
        ListViewItemSelectionMode selectionMode = ListViewItemSelectionMode.None;
        public ListViewItemSelectionMode SelectionMode {
            get { return selectionMode; }
            set { SetAndRaise(SelectionModeProperty, ref selectionMode, value); }
        }
        int focusedItemIndex = -1;
        public int FocusedItemIndex {
            get { return focusedItemIndex; }
            set { SetAndRaise(FocusedItemIndexProperty, ref focusedItemIndex, value); }
        }
        object focusedItem;
        public object FocusedItem {
            get { return focusedItem; }
            set { SetAndRaise(FocusedItemProperty, ref focusedItem, value); }
        }
        public double ItemWidth {
            get { return GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }
        public double ItemHeight {
            get { return GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }
        public double GroupWidth {
            get { return GetValue(GroupWidthProperty); }
            set { SetValue(GroupWidthProperty, value); }
        }
        public double GroupHeight {
            get { return GetValue(GroupHeightProperty); }
            set { SetValue(GroupHeightProperty, value); }
        }
        public double ItemIndent {
            get { return GetValue(ItemIndentProperty); }
            set { SetValue(ItemIndentProperty, value); }
        }
        public ListViewItemLayoutMode ItemLayoutMode {
            get { return GetValue(ItemLayoutModeProperty); }
            set { SetValue(ItemLayoutModeProperty, value); }
        }
        /// <summary>
        /// Null until the template is applied and the presenter has created its panel, which is why
        /// every use here goes through a null check.
        /// </summary>
        public VirtualizingWrapPanel? PanelCore => itemsPresenter?.Panel as VirtualizingWrapPanel;
        public ScrollViewer ScrollViewer => scrollViewer;
        ItemsPresenter itemsPresenter;
        ScrollViewer scrollViewer;

        /// <summary>
        /// Items is cast to ItemsSourceView to reach its CollectionChanged event, which
        /// ItemsOnCollectionChanged uses to keep the selection indices aligned with the items.
        /// </summary>
        public ListViewControl() {
            ((ItemsSourceView)Items).CollectionChanged += ItemsOnCollectionChanged;
        }
        /// <summary>
        /// For an Add, flags at or after the insertion point move up by the number of inserted
        /// items. For a Remove, removed objects that were flagged selected are first taken out of
        /// SelectedItems, then the later flags move down. Replace, Move and Reset leave the
        /// dictionaries unchanged, and every change ends by invalidating the panel layout.
        /// </summary>
        void ItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            if(e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewStartingIndex >= 0) {
                ShiftSelection(e.NewStartingIndex, e.NewItems.Count);
            } else if(e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null && e.OldStartingIndex >= 0) {
                for(int i = 0; i < e.OldItems.Count; i++) {
                    if(itemsSelection.TryGetValue(e.OldStartingIndex + i, out bool selected) && selected)
                        selectedItems?.Remove(e.OldItems[i]);
                }
                ShiftSelection(e.OldStartingIndex, -e.OldItems.Count);
            }
            RefreshData();
        }
        /// <summary>
        /// Both dictionaries are keyed by the same Items indices, so both must move together.
        /// </summary>
        void ShiftSelection(int startIndex, int delta) {
            ShiftSelectionIndices(itemsSelection, startIndex, delta);
            ShiftSelectionIndices(groupsSelection, startIndex, delta);
        }
        /// <summary>
        /// Rebuilds the dictionary from a snapshot. Keys below startIndex stay; for an insert
        /// (delta &gt; 0) the rest move up by delta; for a removal of n items (delta = -n) keys
        /// from startIndex to startIndex + n - 1 are dropped and higher keys move down by n.
        /// Example: removing 2 items at 3 drops keys 3 and 4 and turns key 5 into 3; inserting 2 at
        /// 3 turns key 3 into 5.
        /// </summary>
        static void ShiftSelectionIndices(Dictionary<int, bool> selection, int startIndex, int delta) {
            List<KeyValuePair<int, bool>> entries = selection.ToList();
            selection.Clear();
            foreach(KeyValuePair<int, bool> entry in entries) {
                if(entry.Key < startIndex)
                    selection[entry.Key] = entry.Value;
                else if(delta > 0 || entry.Key >= startIndex - delta)
                    selection[entry.Key + delta] = entry.Value;
            }
        }
        /// <summary>
        /// Template parts are looked up by name; when the template lacks one, the matching field
        /// stays null.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            itemsPresenter = e.NameScope.Find<ItemsPresenter>("PART_ItemsPresenter");
            scrollViewer = e.NameScope.Find<ScrollViewer>("PART_ScrollViewer");
        }
        /// <summary>
        /// Copies the control's layout settings onto the panel and always forces Orientation to
        /// Vertical. Called from OnPropertyChanged and through the owner interface's
        /// UpdateParameters.
        /// </summary>
        protected virtual void UpdatePanelParameters(VirtualizingWrapPanel panel) {
            panel.GroupWidth = GroupWidth;
            panel.GroupHeight = GroupHeight;
            panel.ItemWidth = ItemWidth;
            panel.ItemHeight = ItemHeight;
            panel.ItemIndent = ItemIndent;
            panel.ItemLayoutMode = ItemLayoutMode;
            panel.Orientation = Orientation.Vertical;
            panel.ItemClass = ItemClass;
            panel.GroupClass = GroupClass;
        }
        /// <summary>
        /// An ItemIndent change invalidates the panel's layout and measure; changes to the other
        /// size, layout-mode and class properties are copied onto the panel; a SelectionMode change
        /// clears the selection.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == ItemIndentProperty) {
                PanelCore?.InvalidateLayout();
                PanelCore?.InvalidateMeasure();
            } else if(change.Property == FocusedItemProperty) {
                OnFocusedItemChanged(change);
            } else if(change.Property == FocusedItemIndexProperty) {
                OnFocusedItemIndexChanged(change);
            } else if(change.Property == ItemIndentProperty
                || change.Property == ItemWidthProperty
                || change.Property == ItemHeightProperty
                || change.Property == GroupWidthProperty
                || change.Property == GroupHeightProperty
                || change.Property == ItemLayoutModeProperty
                || change.Property == GroupClassProperty
                || change.Property == ItemClassProperty) {
                if(PanelCore != null) {
                    UpdatePanelParameters(PanelCore);
                }
            } else if(change.Property == SelectionModeProperty) {
                ClearSelection();
            }
        }
        /// <summary>
        /// An empty list or an out-of-range index clears FocusedItem; a valid index sets the item
        /// and scrolls its position into view. Setting FocusedItem re-enters OnFocusedItemChanged,
        /// which for an item that appears once computes the same index, so SetAndRaise ends the
        /// cycle.
        /// </summary>
        void OnFocusedItemIndexChanged(AvaloniaPropertyChangedEventArgs change) {
            if(Items.Count == 0 || FocusedItemIndex < 0 || FocusedItemIndex >= Items.Count) {
                FocusedItem = null;
                return;
            }
            FocusedItem = Items[FocusedItemIndex];
            PanelCore?.ScrollIntoViewCore(FocusedItemIndex);
        }
        /// <summary>
        /// Derives the index with Items.IndexOf, so an object not in Items gives -1, then moves the
        /// focus visual from the old item's container to the new one.
        /// </summary>
        void OnFocusedItemChanged(AvaloniaPropertyChangedEventArgs change) {
            if(FocusedItem == null)
                FocusedItemIndex = -1;
            FocusedItemIndex = Items.IndexOf(FocusedItem);
            SetItemFocused(change.OldValue, false);
            SetItemFocused(change.NewValue, true);
        }
        /// <summary>
        /// Only realized containers appear in VisibleItems; an item scrolled out of view has none,
        /// and it gets its focus state later in PrepareContainerForItemOverride.
        /// </summary>
        void SetItemFocused(object? item, bool focused) {
            if(item == null)
                return;
            VirtualizingWrapPanel.WrapItemInfo info = PanelCore?.VisibleItems.FirstOrDefault(i => i.DataItem == item);
            if(info?.Container is ListViewItemControl item1)
                item1.IsItemFocused = focused;
        }
        /// <summary>
        /// Called when the control gains or loses focus, so the focused item's container can
        /// refresh its focus visual.
        /// </summary>
        void UpdateFocusedItemState() {
            VirtualizingWrapPanel.WrapItemInfo info = PanelCore?.VisibleItems.FirstOrDefault(i => i.DataItem == FocusedItem);
            if(info?.Container is ListViewItemControl item1)
                item1.UpdateFocusState();
        }
        void SetItemContainerSelected(object? item, bool selected) {
            if(item == null)
                return;
            VirtualizingWrapPanel.WrapItemInfo info = PanelCore?.VisibleItems.FirstOrDefault(i => i.DataItem == item);
            if(info?.Container is ListViewItemControl item1)
                item1.IsSelected = selected;
        }
        void UpdateFocusedItem() {
            if(FocusedItem == null)
                return;
            SetItemFocused(FocusedItem, true);
        }
        /// <summary>
        /// Group records get their own recycle key, so containers for groups and containers for
        /// plain items are recycled separately.
        /// </summary>
        protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
            bool result = base.NeedsContainerOverride(item, index, out recycleKey);
            if(WrapPanelOwner.GetIsGroupItem(index)) {
                recycleKey = GroupRecycleKey;
            }
            return result;
        }
        readonly object GroupRecycleKey = new();
        /// <summary>
        /// An item that is already a ListViewItemControl serves as its own container; otherwise
        /// group records get a ListViewGroupControl and other items a ListViewItemControl.
        /// </summary>
        protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
            if(item is ListViewItemControl container)
                return container;
            ListViewItemControl control = WrapPanelOwner.GetIsGroupItem(index) ? new ListViewGroupControl() : new ListViewItemControl();
            control.Content = item;
            return control;
        }
        /// <summary>
        /// Recycled containers are reused for other indices, so content, index, owner and the focus
        /// and selection flags are all set again here from the current state.
        /// </summary>
        protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
            base.PrepareContainerForItemOverride(container, item, index);
            if(container is ListViewItemControl itemControl) {
                itemControl.Content = item;
                itemControl.VisibleIndex = index;
                itemControl.ListViewControl = this;
                itemControl.IsItemFocused = item == FocusedItem;
                itemControl.IsSelected = GetIsSelected(index);
            }
        }
        protected override void ClearContainerForItemOverride(Control container) {
        }
        /// <summary>
        /// Guards ClearSelection against re-entry, for example when clearing SelectedItems raises a
        /// Reset that leads back into ClearSelection.
        /// </summary>
        bool inClearSelection;
        /// <summary>
        /// Nesting depth of LockSelectionChanged calls; SelectionChanged fires only when it falls
        /// back to zero.
        /// </summary>
        int selectionChangedLockCount = 0;
        /// <summary>
        /// Selection flags of plain items, keyed by index in Items; a missing key and a stored
        /// false both mean unselected.
        /// </summary>
        Dictionary<int, bool> itemsSelection = new();
        /// <summary>
        /// Selection flags of group records; a group's flag is set when it is selected or when all
        /// its children become selected.
        /// </summary>
        Dictionary<int, bool> groupsSelection = new();
        /// <summary>
        /// Pending changes since the outermost lock was taken; a nonzero count when the lock is
        /// released raises SelectionChanged.
        /// </summary>
        int selectionChangedCount = 0;
        /// <summary>
        /// Index where the last plain or Control click set the start of a Shift range; -1 means
        /// there is no anchor.
        /// </summary>
        protected internal int SelectionAnchorStart { get; private set; } = -1;
        /// <summary>
        /// Empties both dictionaries and also SelectedItems, unless the call comes from a Reset of
        /// that list. The pending count is replaced, not added to: it becomes 1 when itemsSelection
        /// held any entry, even one stored as false, and 0 otherwise. SetSelected increments the
        /// count only after calling this, so its own change is still reported.
        /// </summary>
        public void ClearSelection() {
            if(inClearSelection) return;
            inClearSelection = true;
            LockSelectionChanged();
            selectionChangedCount = itemsSelection.Count > 0 ? 1 : 0;
            try {
                itemsSelection.Clear();
                groupsSelection.Clear();
                if(selectedItems != null && !suppressModifySelectedItems) selectedItems.Clear();
            }
            finally {
                inClearSelection = false;
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Works only in Multiple mode. Without groups each index is selected; with groups only
        /// group records are selected, and each one cascades to its children in SetSelected. The
        /// early return inside the try still releases the lock, so one SelectionChanged covers the
        /// whole operation.
        /// </summary>
        public void SelectAll() {
            if(SelectionMode != ListViewItemSelectionMode.Multiple)
                return;
            LockSelectionChanged();
            try {
                if(!WrapPanelOwner.GetHasGroups()) {
                    for(int i = 0; i < Items.Count; i++) {
                        SetSelected(i, true);
                    }
                    return;
                }
                for(int i = 0; i < Items.Count; i++) {
                    if(WrapPanelOwner.GetIsGroupItem(i))
                        SetSelected(i, true);
                }
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Public entry point, which always recomputes the ancestor group flags afterwards.
        /// </summary>
        public void SetSelected(int itemIndex, bool value) {
            SetSelected(itemIndex, value, true);
        }
        /// <summary>
        /// Raised once per outermost unlock that had pending changes, after the IsSelected values
        /// of the realized containers are refreshed.
        /// </summary>
        public event System.Action<object, System.EventArgs> SelectionChanged;
        protected void LockSelectionChanged() {
            selectionChangedLockCount++;
        }
        protected bool IsSelectionChangedLocked => selectionChangedLockCount > 0;
        /// <summary>
        /// The counter never drops below zero, so an unmatched unlock leaves it at zero. At zero
        /// with pending changes, visible containers are refreshed before the event so that handlers
        /// see current visuals.
        /// </summary>
        protected void UnlockSelectionChanged() {
            if(selectionChangedLockCount > 0)
                selectionChangedLockCount--;
            if(selectionChangedLockCount == 0 && selectionChangedCount > 0) {
                UpdateContainersSelectionState();
                SelectionChanged?.Invoke(this, System.EventArgs.Empty);
                selectionChangedCount = 0;
            }
        }
        /// <summary>
        /// Only realized containers need updating here; the others get their state in
        /// PrepareContainerForItemOverride.
        /// </summary>
        void UpdateContainersSelectionState() {
            if(PanelCore == null)
                return;
            for(int i = 0; i < PanelCore.VisibleItems.Count; i++) {
                UpdateContainerSelectionState(PanelCore.VisibleItems[i]);
            }
        }
        void UpdateContainerSelectionState(VirtualizingWrapPanel.WrapItemInfo info) {
            if(info.Container == null)
                return;
            ((ListViewItemControl)info.Container).IsSelected = GetIsSelected(info.VisibleIndex);
        }
        /// <summary>
        /// Releases a lock like UnlockSelectionChanged but, on reaching zero, discards the pending
        /// changes without refreshing containers or raising the event.
        /// </summary>
        protected void CancelSelectionChanged() {
            if(selectionChangedLockCount > 0)
                selectionChangedLockCount--;
            if(selectionChangedLockCount == 0)
                selectionChangedCount = 0;
        }
        /// <summary>
        /// The early returns skip unchanged states and any selecting in None mode. Single mode
        /// clears first, and the pending count is raised only after that, because ClearSelection
        /// overwrites it. The lock means a cascade over many children raises one SelectionChanged,
        /// and cascaded children pass updateParent false so ancestor flags are recomputed once,
        /// after the whole subtree is set.
        /// </summary>
        protected void SetSelected(int itemIndex, bool value, bool updateParent) {
            if(value && SelectionMode == ListViewItemSelectionMode.None)
                return;
            if(GetIsSelected(itemIndex) == value)
                return;
            if(SelectionMode == ListViewItemSelectionMode.Single)
                ClearSelection();
            selectionChangedCount++;
            LockSelectionChanged();
            try {
                // With no group record in Items, plain index-to-flag storage is enough; the return
                // still runs the finally block.
                if(!WrapPanelOwner.GetHasGroups()) {
                    SetItemSelectedCore(itemIndex, value);
                    return;
                }
                // In grouped data, selecting a group is allowed only in Multiple mode and cascades
                // to its direct children with updateParent false. Deselecting a group record
                // clears its flag and cascades to its children the same way.
                if(WrapPanelOwner.GetIsGroupItem(itemIndex)) {
                    if(value && SelectionMode != ListViewItemSelectionMode.Multiple)
                        return;
                    SetGroupSelectedCore(itemIndex, value);
                    SetChildrenSelected(itemIndex, value);
                } else {
                    SetItemSelectedCore(itemIndex, value);
                }
                // Starts from the direct parent; UpdateParentSelectedState climbs further only
                // while a flag changes.
                if(updateParent)
                    UpdateParentSelectedState(WrapPanelOwner.GetParentIndex(itemIndex));
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Stores the flag and mirrors it into SelectedItems; the add is skipped when the list
        /// already holds the object, which covers edits arriving from
        /// SelectedItemsCollectionChanged.
        /// </summary>
        void SetItemSelectedCore(int itemIndex, bool value) {
            itemsSelection[itemIndex] = value;
            object? item = Items[itemIndex];
            if(selectedItems == null)
                return;
            if(value && !selectedItems.Contains(item)) {
                selectedItems.Add(item);
            } else if(!value) {
                selectedItems.Remove(item);
            }
        }
        void SetGroupSelectedCore(int itemIndex, bool value) {
            groupsSelection[itemIndex] = value;
        }
        /// <summary>
        /// Treats the childrenCount indices starting at the first child's position in Items as the
        /// children; a child that is itself a group cascades again through SetSelected.
        /// </summary>
        void SetChildrenSelected(int groupIndex, bool value) {
            int firstChildIndex = WrapPanelOwner.GetFirstChildIndex(groupIndex);
            int childrenCount = WrapPanelOwner.GetGroupChildrenCount(groupIndex);
            for(int i = firstChildIndex; i < firstChildIndex + childrenCount; i++) {
                SetSelected(i, value, false);
            }
        }
        /// <summary>
        /// Recomputes one group's flag from its children and climbs only while the flag changes.
        /// Example: a selected group whose child was just deselected becomes unselected and its
        /// parent is checked next, while a group that already matches its children stops the climb;
        /// index -1 (no parent) also ends it.
        /// </summary>
        void UpdateParentSelectedState(int groupIndex) {
            if(groupIndex == -1)
                return;
            groupsSelection.TryGetValue(groupIndex, out bool currentState);
            if(currentState) {
                if(HasUnselectedItems(groupIndex)) {
                    groupsSelection[groupIndex] = false;
                    UpdateParentSelectedState(WrapPanelOwner.GetParentIndex(groupIndex));
                }
            } else {
                if(AllItemsAreSelected(groupIndex)) {
                    groupsSelection[groupIndex] = true;
                    UpdateParentSelectedState(WrapPanelOwner.GetParentIndex(groupIndex));
                }
            }
        }
        /// <summary>
        /// Which dictionary is read depends on the first child alone, so the children are expected
        /// to be either all groups or all items. An empty group has first-child index 0 and count
        /// 0, so the loop is skipped and the result is false.
        /// </summary>
        bool HasUnselectedItems(int groupIndex) {
            int firstChildIndex = WrapPanelOwner.GetFirstChildIndex(groupIndex);
            int childrenCount = WrapPanelOwner.GetGroupChildrenCount(groupIndex);
            bool hasGroups = WrapPanelOwner.GetIsGroupItem(firstChildIndex);
            if(hasGroups) {
                for(int i = firstChildIndex; i < firstChildIndex + childrenCount; i++) {
                    if(!groupsSelection.TryGetValue(i, out bool state) || !state) {
                        return true;
                    }
                }
                return false;
            }
            for(int i = firstChildIndex; i < firstChildIndex + childrenCount; i++) {
                if(!itemsSelection.TryGetValue(i, out bool state) || !state) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of HasUnselectedItems; for an empty group the loop is skipped and the result is
        /// true.
        /// </summary>
        bool AllItemsAreSelected(int groupIndex) {
            int firstChildIndex = WrapPanelOwner.GetFirstChildIndex(groupIndex);
            int childrenCount = WrapPanelOwner.GetGroupChildrenCount(groupIndex);
            bool hasGroups = WrapPanelOwner.GetIsGroupItem(firstChildIndex);
            if(hasGroups) {
                for(int i = firstChildIndex; i < firstChildIndex + childrenCount; i++) {
                    if(!groupsSelection.TryGetValue(i, out bool state) || !state) {
                        return false;
                    }
                }
                return true;
            }
            for(int i = firstChildIndex; i < firstChildIndex + childrenCount; i++) {
                if(!itemsSelection.TryGetValue(i, out bool state) || !state) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Recursively stores false for every descendant of a group, groups and items alike,
        /// without touching SelectedItems or the pending count.
        /// </summary>
        void ClearChildrenSelection(int itemIndex) {
            int firstChildIndex = WrapPanelOwner.GetFirstChildIndex(itemIndex);
            int childrenCount = WrapPanelOwner.GetGroupChildrenCount(itemIndex);
            bool hasGroups = WrapPanelOwner.GetIsGroupItem(firstChildIndex);
            for(int i = 0; i < childrenCount; i++) {
                int childIndex = firstChildIndex + i;
                if(hasGroups) {
                    ClearChildrenSelection(childIndex);
                    groupsSelection[childIndex] = false;
                } else {
                    itemsSelection[childIndex] = false;
                }
            }
        }
        /// <summary>
        /// Gives the class access to its own explicitly implemented interface members below.
        /// </summary>
        IVirtualizingWrapPanelOwner WrapPanelOwner => this;
        /// <summary>
        /// Group indices read groupsSelection and other indices read itemsSelection; an index with
        /// no entry reads as false.
        /// </summary>
        public bool GetIsSelected(int itemIndex) {
            if(WrapPanelOwner.GetIsGroupItem(itemIndex)) {
                groupsSelection.TryGetValue(itemIndex, out bool result);
                return result;
            }
            itemsSelection.TryGetValue(itemIndex, out bool selected);
            return selected;
        }
        /// <summary>
        /// Grouping is detected by type: any item that implements IListViewGroup is a group record.
        /// </summary>
        bool IVirtualizingWrapPanelOwner.GetIsGroupItem(int itemIndex) {
            return Items[itemIndex] is IListViewGroup;
        }
        int IVirtualizingWrapPanelOwner.GetGroupChildrenCount(int itemIndex) {
            IListViewGroup group = Items[itemIndex] as IListViewGroup;
            if(group != null)
                return group.Items.Count;
            return 0;
        }
        bool IVirtualizingWrapPanelOwner.GetIsGroupExpanded(int itemIndex) {
            IListViewGroup group = Items[itemIndex] as IListViewGroup;
            if(group != null)
                return group.IsExpanded;
            return false;
        }
        /// <summary>
        /// Returns the position of the item's Parent in Items, or -1 for objects that are not
        /// IListViewItem.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetParentIndex(int itemIndex) {
            IListViewItem item = Items[itemIndex] as IListViewItem;
            if(item != null)
                return Items.IndexOf(item.Parent);
            return -1;
        }
        /// <summary>
        /// Returns 0 for non-groups and empty groups; the matching child count there is 0, so
        /// callers visit no index.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetFirstChildIndex(int itemIndex) {
            IListViewGroup group = Items[itemIndex] as IListViewGroup;
            if(group != null && group.Items.Count > 0)
                return Items.IndexOf(group.Items[0]);
            return 0;
        }
        /// <summary>
        /// Position among siblings, found with the predicate overload of IndexOf; an item without a
        /// parent reports its own Items index.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetIndexInParent(int itemIndex) {
            object? item = Items[itemIndex];
            IListViewItem gi = item as IListViewItem;
            if(gi != null && gi.Parent != null)
                return gi.Parent.Items.IndexOf(i => i == gi);
            return itemIndex;
        }
        /// <summary>
        /// Scans Items up to the first group record; SetSelected calls it each time, so the answer
        /// follows later changes to Items.
        /// </summary>
        bool IVirtualizingWrapPanelOwner.GetHasGroups() {
            return Items.FirstOrDefault(i => i is IListViewGroup) != null;
        }
        void IVirtualizingWrapPanelOwner.UpdateParameters(VirtualizingWrapPanel panel) {
            UpdatePanelParameters(panel);
        }
        /// <summary>
        /// Takes keyboard focus first, so arrow-key navigation works after a click.
        /// </summary>
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            Focus();
            CheckProcessClickOnEmptySpace(e);
        }
        /// <summary>
        /// A press whose source has no ListViewItemControl ancestor counts as a click on empty
        /// space: the Shift anchor is dropped and the selection cleared.
        /// </summary>
        void CheckProcessClickOnEmptySpace(PointerPressedEventArgs e) {
            ListViewItemControl? container = VisualTreeHelper.FindVisualParent<ListViewItemControl>(e.Source as Visual, null);
            if(container != null)
                return;
            SelectionAnchorStart = -1;
            ClearSelection();
        }
        /// <summary>
        /// Arrow keys go to the panel's navigation and are marked handled even when no panel exists
        /// yet, so they do not reach ancestors.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            if(e.Key == Key.Left) {
                PanelCore?.NavigateLeft();
                e.Handled = true;
            } else if(e.Key == Key.Right) {
                PanelCore?.NavigateRight();
                e.Handled = true;
            } else if(e.Key == Key.Up) {
                PanelCore?.NavigateUp();
                e.Handled = true;
            } else if(e.Key == Key.Down) {
                PanelCore?.NavigateDown();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Counts the true flags first to size the array exactly; indices come out in dictionary
        /// enumeration order, which is not guaranteed to be sorted. Example: flags {4: true, 1:
        /// false, 2: true} give an array of length 2.
        /// </summary>
        public int[] GetSelectedIndices() {
            int selectedCount = itemsSelection.Values.Count(v => v);
            int[] result = new int[selectedCount];
            int index = 0;
            foreach(KeyValuePair<int, bool> item in itemsSelection) {
                if(item.Value) {
                    result[index] = item.Key;
                    index++;
                }
            }
            return result;
        }
        /// <summary>
        /// Modifiers are compared with ==, so Shift or Control must be the only modifier held, and
        /// a range or a toggle also needs Multiple mode. Group records respond only in Multiple
        /// mode: Control toggles, a plain click clears and then selects, Shift selects without
        /// clearing. The lock makes each click raise at most one SelectionChanged.
        /// </summary>
        protected internal void ProcessSelection(ListViewItemControl item, PointerPressedEventArgs e) {
            if(SelectionMode == ListViewItemSelectionMode.None)
                return;
            bool byRange = e.KeyModifiers == KeyModifiers.Shift && SelectionMode == ListViewItemSelectionMode.Multiple;
            bool isMultipleSelection = e.KeyModifiers == KeyModifiers.Control && SelectionMode == ListViewItemSelectionMode.Multiple;
            LockSelectionChanged();
            try {
                bool isGroupItem = WrapPanelOwner.GetIsGroupItem(item.VisibleIndex);
                if(isGroupItem) {
                    if(SelectionMode != ListViewItemSelectionMode.Multiple)
                        return;
                    if(!byRange && !isMultipleSelection) {
                        ClearSelection();
                    }
                    if(isMultipleSelection) {
                        ToggleSelected(item.VisibleIndex);
                    } else {
                        SetSelected(item.VisibleIndex, true);
                        SelectionAnchorStart = item.VisibleIndex;
                    }
                    return;
                }
                if(byRange) {
                    // With an anchor the range is rebuilt from scratch. Example: anchor 2 and a
                    // Shift-click on 6 clear the selection, then select every non-group index from
                    // 2 to 6; the anchor stays 2, so a later Shift-click ranges from it again.
                    if(SelectionAnchorStart != -1) {
                        ClearSelection();
                        SetSelected(SelectionAnchorStart, item.VisibleIndex, true);
                    } else {
                        // Without an anchor, the focused index becomes the anchor, but only the
                        // clicked item is selected now.
                        SelectionAnchorStart = FocusedItemIndex;
                        SetSelected(item.VisibleIndex, true);
                    }
                    return;
                }
                // A Control click flips this one item and moves the anchor to it, keeping the rest
                // of the selection.
                bool selected = GetIsSelected(item.VisibleIndex);
                if(isMultipleSelection) {
                    SetSelected(item.VisibleIndex, !selected);
                    SelectionAnchorStart = item.VisibleIndex;
                    return;
                }
                // Plain click with no modifier: the earlier selection is cleared here in Multiple
                // mode, and in Single mode inside SetSelected.
                if(SelectionMode == ListViewItemSelectionMode.Multiple)
                    ClearSelection();
                SetSelected(item.VisibleIndex, true);
                SelectionAnchorStart = item.VisibleIndex;
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Uses the overload that also recomputes ancestor group flags.
        /// </summary>
        public void ToggleSelected(int itemIndex) {
            SetSelected(itemIndex, !GetIsSelected(itemIndex));
        }
        /// <summary>
        /// Accepts the two ends in either order by swapping them; both ends are included, and group
        /// records are skipped because their flags follow from UpdateParentSelectedState.
        /// </summary>
        void SetSelected(int selectionStartIndex, int selectionEndIndex, bool value) {
            if(selectionStartIndex > selectionEndIndex) {
                int tempIndex = selectionEndIndex;
                selectionEndIndex = selectionStartIndex;
                selectionStartIndex = tempIndex;
            }
            for(int i = selectionStartIndex; i <= selectionEndIndex; i++) {
                if(!WrapPanelOwner.GetIsGroupItem(i))
                    SetSelected(i, value);
            }
        }
        /// <summary>
        /// Reports the clicked container, the click count and whether the left button was used.
        /// </summary>
        protected internal void OnItemClickCore(ListViewItemControl item, MouseButton button, int clickCount) {
            ListViewItemClickEventArgs args = new ListViewItemClickEventArgs(item, clickCount, button == MouseButton.Left) {
                RoutedEvent = ItemClickEvent
            };
            RaiseEvent(args);
        }
        /// <summary>
        /// Makes the panel recompute layout and measure; ItemsOnCollectionChanged calls it after
        /// each change to Items.
        /// </summary>
        public void RefreshData() {
            PanelCore?.InvalidateLayout();
            PanelCore?.InvalidateMeasure();
        }
        protected override void OnGotFocus(GotFocusEventArgs e) {
            base.OnGotFocus(e);
            UpdateFocusedItemState();
        }
        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);
            UpdateFocusedItemState();
        }
    }
}
