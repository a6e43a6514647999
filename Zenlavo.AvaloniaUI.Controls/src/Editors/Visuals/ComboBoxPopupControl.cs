/*
 * Acts as the popup body of a ComboBoxEditor, hosting two template ListBoxes: PART_ItemsSelector
 * for the items and PART_EmptyValueSelector for a predefined empty choice. Callers can hand over a
 * selection before the template exists; InitSelectedItem and InitSelectedItems keep it pending
 * until SelectItemCore and SelectItemsCore push it into PART_ItemsSelector. In multiple mode the
 * tri-state CheckAll mirrors how much of Items is selected and, when set, selects or clears
 * everything. A Locker keeps programmatic changes out of the SelectionChanged logic that reports
 * multi-selection to the parent editor; releases in single mode close the popup with Apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class ComboBoxPopupControl : TemplatedControl {
        public static readonly StyledProperty<ItemSelectionMode> SelectionModeProperty = ComboBoxEditor.SelectionModeProperty.AddOwner<ComboBoxPopupControl>();
        public static readonly StyledProperty<bool?> ShowPredefinedSelectItemProperty = ComboBoxEditor.ShowPredefinedSelectItemProperty
            .AddOwner<ComboBoxPopupControl>();

        public static readonly DirectProperty<ComboBoxPopupControl, bool> ShowEmptyValueSelectorProperty = AvaloniaProperty.RegisterDirect<ComboBoxPopupControl, bool>(
            "ShowEmptyValueSelector",
            o => o.ShowEmptyValueSelector);
        public static readonly DirectProperty<ComboBoxPopupControl, bool> ShowSelectAllCheckerProperty = AvaloniaProperty.RegisterDirect<ComboBoxPopupControl, bool>(
            "ShowSelectAllChecker",
            o => o.ShowSelectAllChecker);
        public static readonly DirectProperty<ComboBoxPopupControl, IEnumerable> ItemsProperty = AvaloniaProperty.RegisterDirect<ComboBoxPopupControl, IEnumerable>(
            "Items",
            o => o.Items,
            (o, v) => o.Items = v);
        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = ItemsControl.ItemTemplateProperty.AddOwner<ComboBoxEditor>();
        public static readonly DirectProperty<ComboBoxPopupControl, bool?> CheckAllProperty = AvaloniaProperty.RegisterDirect<ComboBoxPopupControl, bool?>(
            "CheckAll",
            o => o.CheckAll, (o,v) => o.CheckAll = v);

        public static readonly StyledProperty<bool> ReadOnlyProperty = BaseEditor.ReadOnlyProperty.AddOwner<ComboBoxPopupControl>();
        public static readonly StyledProperty<string> SelectAllItemTextProperty = ComboBoxEditor.SelectAllItemTextProperty.AddOwner<ComboBoxPopupControl>();
        public static readonly StyledProperty<string> ClearValueItemTextProperty = ComboBoxEditor.ClearValueItemTextProperty.AddOwner<ComboBoxPopupControl>();

        public ItemSelectionMode SelectionMode {
            get { return GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }
        public bool? ShowPredefinedSelectItem {
            get { return GetValue(ShowPredefinedSelectItemProperty); }
            set { SetValue(ShowPredefinedSelectItemProperty, value); }
        }

        private bool showEmptyValueSelector;
        public bool ShowEmptyValueSelector {
            get { return showEmptyValueSelector; }
            private set { SetAndRaise(ShowEmptyValueSelectorProperty, ref showEmptyValueSelector, value); }
        }

        private bool showSelectAllChecker;
        public bool ShowSelectAllChecker {
            get { return showSelectAllChecker; }
            private set { SetAndRaise(ShowSelectAllCheckerProperty, ref showSelectAllChecker, value); }
        }
        /// <summary>
        /// Starts as an empty list rather than null; it can still be set to null, which
        /// UpdateCheckAllState and AllItemsSelected treat the same as having no items.
        /// </summary>
        private IEnumerable items = new AvaloniaList<object>();
        public IEnumerable Items {
            get { return items; }
            set { SetAndRaise(ItemsProperty, ref items, value); }
        }
        public IDataTemplate ItemTemplate {
            get { return GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private bool? checkAll;

        public bool? CheckAll {
            get => checkAll;
            set => SetAndRaise(CheckAllProperty, ref checkAll, value);
        }
        public bool ReadOnly {
            get { return GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }
        public string SelectAllItemText {
            get { return GetValue(SelectAllItemTextProperty); }
            set { SetValue(SelectAllItemTextProperty, value); }
        }
        public string ClearValueItemText {
            get { return GetValue(ClearValueItemTextProperty); }
            set { SetValue(ClearValueItemTextProperty, value); }
        }

        ListBox emptyValueSelector             ;
        internal ListBox itemsSelector                  ;
        ComboBoxEditor parentComboBox;
        /// <summary>
        /// While locked, OnItemsSelector_SelectionChanged skips its work, so selection changes
        /// caused by SelectItemsCore or UpdateItemsWithLocker are not reported to the parent
        /// editor.
        /// </summary>
        Locker selectedItemsLocker = new Locker();
        /// <summary>
        /// The should-initialize flags separate a pending value from no pending value, since a
        /// pending selection may itself be null; they stay set until PART_ItemsSelector exists and
        /// the value is applied.
        /// </summary>
        IList selectedItems;
        bool shouldSelectedItemsInitialize;

        object selectedItem;
        bool shouldSelectedItemInitialize;

        public void InitSelectedItems(IList selectedItems) {
            this.selectedItems = selectedItems;
            shouldSelectedItemsInitialize = true;
            if(this.itemsSelector != null)
                SelectItemsCore();
        }
        public void InitSelectedItem(object item) {
            this.selectedItem = item;
            shouldSelectedItemInitialize = true;
            if(this.itemsSelector != null)
                SelectItemCore();
        }
        /// <summary>
        /// Reads PART_ItemsSelector directly, so it returns null before the template has been
        /// applied.
        /// </summary>
        public IEnumerable<object> GetSelectedItems() {
            return itemsSelector?.SelectedItems?.Cast<object>();
        }
        /// <summary>
        /// While a single selection is still pending it returns that stored item, so a value given
        /// to InitSelectedItem before the template exists is still reported.
        /// </summary>
        public object GetSelectedItem() {
            return !shouldSelectedItemInitialize ? itemsSelector?.SelectedItem : selectedItem;
        }
        public void ScrollIntoView() {
            if(SelectionMode == ItemSelectionMode.Single && itemsSelector?.SelectedItem != null) {
                ScrollIntoView(itemsSelector.SelectedItem);
            }
        }
        public void ScrollIntoView(object item) {
            // Queued on the UI dispatcher instead of run at once, so the scroll happens after the
            // work currently running on the UI thread; if PART_ItemsSelector is gone by then,
            // nothing happens.
            Dispatcher.UIThread.Post(() => itemsSelector?.ScrollIntoView(item));
        }

        protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // The cached parent is reset so FindComboBox searches the logical tree again for the
            // new template.
            parentComboBox = null;
            // Handlers are removed from the previous parts before the new ones are looked up, so a
            // reapplied template leaves no old ListBox calling into this control.
            if(emptyValueSelector != null) {
                emptyValueSelector.PropertyChanged -= OnEmptyValueSelectorPropertyChanged;
                emptyValueSelector.PointerReleased -= OnEmptyValueSelectorPointerReleased;
            }
            if(itemsSelector != null) {
                itemsSelector.SelectionChanged -= OnItemsSelector_SelectionChanged;
                itemsSelector.RemoveHandler(PointerPressedEvent, OnItemsSelectorPointerPressed);
                itemsSelector.PointerReleased -= OnItemsSelectorPointerReleased;
            }
            emptyValueSelector = e.NameScope.Find<ListBox>("PART_EmptyValueSelector");
            itemsSelector = e.NameScope.Find<ListBox>("PART_ItemsSelector");
            if(emptyValueSelector != null) {
                emptyValueSelector.PropertyChanged += OnEmptyValueSelectorPropertyChanged;
                emptyValueSelector.PointerReleased += OnEmptyValueSelectorPointerReleased;
            }
            if(itemsSelector != null) {
                itemsSelector.SelectionChanged += OnItemsSelector_SelectionChanged;
                // Registered for the tunnel phase so the press reaches
                // OnItemsSelectorPointerPressed on its way down, before the ListBox items handle
                // it.
                itemsSelector.AddHandler(PointerPressedEvent, OnItemsSelectorPointerPressed, global::Avalonia.Interactivity.RoutingStrategies.Tunnel);
                itemsSelector.PointerReleased += OnItemsSelectorPointerReleased;
            }
            // Any selection stored by InitSelectedItem or InitSelectedItems before the template
            // existed is applied here.
            SelectItemCore();
            SelectItemsCore();
        }

        private void OnItemsSelectorPointerPressed(object sender, PointerEventArgs e) {
            // Marking a right-button press handled in multiple mode keeps later handlers that
            // ignore handled events from treating it as a selecting click.
            if(e.GetCurrentPoint(this).Properties.IsRightButtonPressed && SelectionMode == ItemSelectionMode.Multiple)
                e.Handled = true;
        }

        /// <summary>
        /// In multiple mode the popup stays open; otherwise a release asks the parent editor's
        /// ClosePopupCommand to close with Apply, and does nothing if there is no parent or the
        /// command cannot execute.
        /// </summary>
        private void OnItemsSelectorPointerReleased(object sender, PointerReleasedEventArgs e) {
            if(SelectionMode == ItemSelectionMode.Multiple)
                return;
            var mode = PopupCloseMode.Apply;
            var comboBox = FindComboBox();
            if(comboBox?.ClosePopupCommand.CanExecute(mode) == true) {
                comboBox.ClosePopupCommand.Execute(mode);
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == ShowPredefinedSelectItemProperty || change.Property == SelectionModeProperty) {
                UpdateShowEmptyValueSelector();
                UpdateShowSelectAllChecker();
                UpdateCheckAllState();
            }
            // Setting CheckAll drives the list in multiple mode: true selects everything, false
            // clears it, and null clears it only when every item is still selected, while null
            // with a partial selection leaves it unchanged. When UpdateCheckAllState writes
            // CheckAll, the value matches the current selection, so these calls select what is
            // already selected or clear an empty selection.
            if(change.Property == CheckAllProperty && SelectionMode == ItemSelectionMode.Multiple) {
                if(checkAll == true)
                    itemsSelector?.SelectAll();
                else if(checkAll == false || (!checkAll.HasValue && AllItemsSelected())) {
                    itemsSelector?.UnselectAll();
                }
            }
            if(change.Property == ItemsProperty) {
                UpdateCheckAllState();
            }
        }

        private void OnEmptyValueSelectorPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            // In single mode picking the empty entry clears the item selection, so the item list
            // no longer shows a choice alongside it.
            if(e.Property == SelectingItemsControl.SelectedItemProperty && emptyValueSelector != null && emptyValueSelector.SelectedItem != null && SelectionMode == ItemSelectionMode.Single) {
                if(itemsSelector != null)
                    itemsSelector.SelectedItem = null;
            }
        }

        /// <summary>
        /// Clears the empty-value list's own selection, then goes through the item release path,
        /// which in single mode closes the popup with Apply.
        /// </summary>
        private void OnEmptyValueSelectorPointerReleased(object sender, PointerReleasedEventArgs e) {
            var listBox = sender as ListBox;
            if(listBox != null){
                listBox.SelectedItem = null;
                OnItemsSelectorPointerReleased(sender, e);
            }
        }
        internal void UpdateItemsWithLocker(IList<object> items) {
            // Replacing Items under the lock keeps any SelectionChanged raised by the swap from
            // saving a selection to the parent; the ItemsProperty change still recomputes CheckAll
            // through OnPropertyChanged.
            selectedItemsLocker.DoLockedAction(() => Items = items);
        }

        private void OnItemsSelector_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            selectedItemsLocker.DoIfNotLocked(() => {
                UpdateCheckAllState();
                if(SelectionMode == ItemSelectionMode.Multiple) {
                    var parent = FindComboBox();
                    // With OkCancel footer buttons no save happens here; with any other footer
                    // setting each change is passed to TrySaveSelectedItemsOnPopupAction at once,
                    // but only while this control is attached to the logical tree.
                    if(parent != null && parent.ActualPopupFooterButtons != Zenlavo.AvaloniaUI.Controls.Editors.PopupFooterButtons.OkCancel && ((Avalonia.LogicalTree.ILogical)this).IsAttachedToLogicalTree)
                        parent.TrySaveSelectedItemsOnPopupAction();
                }
            });
        }

        /// <summary>
        /// The result is cached until the next template application; while no ComboBoxEditor
        /// ancestor is found, each call searches again.
        /// </summary>
        private ComboBoxEditor FindComboBox() {
            if(parentComboBox == null)
                parentComboBox = this.FindLogicalAncestorOfType<ComboBoxEditor>();
            return parentComboBox;
        }

        private void UpdateCheckAllState() {
            if(SelectionMode != ItemSelectionMode.Multiple)
                return;
            var itemsList = items?.Cast<object>();
            // Example with five items: no selection gives false, all five selected gives true, and
            // two selected gives null for the partial state. An empty or null Items or a missing
            // PART_ItemsSelector also gives false.
            if(itemsSelector == null || items == null || itemsList.Any() == false || itemsSelector.SelectedItems == null || itemsSelector.SelectedItems.Count == 0)
                CheckAll = false;
            else if(AllItemsSelected()) {
                CheckAll = true;
            }
            else {
                CheckAll = null;
            }
        }

        private void SelectItemsCore() {
            if(shouldSelectedItemsInitialize) {
                var selector = itemsSelector;
                if(selector != null) {
                    // The pending list is copied into a new ArrayList so the ListBox does not hold
                    // the caller's list, and the assignment runs under the lock so it is not
                    // reported to the parent as a user change. Afterwards the pending state is
                    // dropped, and later calls do nothing until InitSelectedItems is called again.
                    selectedItemsLocker.DoLockedAction(() => { selector.SelectedItems = selectedItems == null ? null : new ArrayList(selectedItems); });
                    selectedItems = null;
                    shouldSelectedItemsInitialize = false;

                    UpdateCheckAllState();
                }
            }
        }

        private void SelectItemCore() {
            if(shouldSelectedItemInitialize) {
                var selector = itemsSelector;
                if(selector != null) {
                    selector.SelectedItem = selectedItem;
                    selectedItem = null;
                    shouldSelectedItemInitialize = false;
                }
            }
        }

        private bool AllItemsSelected() {
            if(itemsSelector == null || items == null || itemsSelector.SelectedItems == null)
                return false;
            // Compares counts only, enumerating Items to count it: three items with three selected
            // gives true, and an empty Items gives false even with nothing selected.
            var total = items.Cast<object>().Count();
            return total > 0 && total == itemsSelector.SelectedItems.Count;
        }

        private void UpdateShowEmptyValueSelector() {
            // Shown only in single mode when ShowPredefinedSelectItem is exactly true; null counts
            // as off.
            ShowEmptyValueSelector = SelectionMode == ItemSelectionMode.Single && ShowPredefinedSelectItem != null && ShowPredefinedSelectItem.Value == true;
        }

        private void UpdateShowSelectAllChecker() {
            // In multiple mode a null ShowPredefinedSelectItem counts as on, so the checker shows
            // unless it is set to false; in single mode it is hidden.
            ShowSelectAllChecker = SelectionMode == ItemSelectionMode.Multiple && (ShowPredefinedSelectItem != null ? ShowPredefinedSelectItem.Value : true);
        }
    }
}
