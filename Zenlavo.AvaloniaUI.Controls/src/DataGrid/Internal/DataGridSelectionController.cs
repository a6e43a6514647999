/*
 * Supplies the data grid's selection controllers: a no-op singleton, a shared abstract base, a
 * single-selection controller that mirrors the focused row, and a multi-selection controller. The
 * multi-selection controller turns pointer presses, releases and keys into clear, toggle or range
 * operations over a DataGridSelection. It remembers an anchor row as the fixed end of Shift
 * ranges. Changes in that selection flow back through OnSelectionChanged into the grid's
 * SelectedItems and selection notification. Row insertions and removals are forwarded so the
 * stored indexes shift along with the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    /// <summary>
    /// Stateless singleton: reports nothing selected and a count of zero, and ignores every call.
    /// </summary>
    public sealed class EmptyDataControlSelectionController : IDataControlSelectionController {
        public static EmptyDataControlSelectionController Instance { get; } = new EmptyDataControlSelectionController();

        private EmptyDataControlSelectionController() { }
        int ISelectionController.Count => 0;
        void ISelectionController.BeginSelection() { }
        void ISelectionController.CancelSelection() { }
        void ISelectionController.ClearSelection() { }
        void ISelectionController.EndSelection() { }
        bool ISelectionController.IsSelected(int index) => false;
        void ISelectionController.OnFocusedItemChanged() { }
        void ISelectionController.OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e) { }
        void ISelectionController.ProcessKey(int index, Key key, KeyModifiers keyModifiers) { }
        void ISelectionController.ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton) { }
        void ISelectionController.ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton) { }
        void ISelectionController.SelectAll() { }
        void ISelectionController.SelectItems(IList item) { }
        void ISelectionController.SetSelected(int index) { }
        void ISelectionController.UpdateSelectedItems(CollectionChangeAction refresh, object value) { }
        /// <summary>
        /// Returns a fresh empty dictionary on each call, so changes a caller makes never show up
        /// in later results.
        /// </summary>
        public Dictionary<object, object> GetSelectedDataRowKeys() => new Dictionary<object, object>();
        public bool IsItemSelected(int rowIndex) => false;
        public void SelectItem(int rowIndex) { }

        public void OnItemRemoved(int oldIndex) {
        }

        public void OnItemAdded(int newIndex) {
        }

        public void OnGroupRemoved(int oldIndex) {
        }

        public void OnGroupAdded(int newIndex) {
        }
    }
    /// <summary>
    /// Adds row-index operations on top of SelectionControllerBase. Count, the data-row key map and
    /// the row-index list default to empty until a subclass overrides them.
    /// </summary>
    public abstract class DataGridSelectionControllerBase : SelectionControllerBase, IDataControlSelectionController {
        protected DataGridSelectionControllerBase(DataControlBase dataControl) : base(dataControl) { }
        protected internal DataGridControl DataControl => (DataGridControl)base.DataControl;
        public override int Count => 0;
        public abstract bool IsItemSelected(int rowIndex);
        public abstract void SelectItem(int rowIndex);
        public abstract void UnselectItem(int rowIndex);
        /// <summary>
        /// Selects the range from startRowIndex to endRowIndex inclusive
        /// </summary>
        /// <param name="startRowIndex">Index of row to start select</param>
        /// <param name="endRowIndex">Index of row to end select</param>
        public abstract void SelectRange(int startRowIndex, int endRowIndex);
        public virtual Dictionary<object, object> GetSelectedDataRowKeys() => new Dictionary<object, object>();
        public virtual IEnumerable<int> GetSelectedRowIndexes() => Enumerable.Empty<int>();
        public abstract void OnItemRemoved(int oldIndex);
        public abstract void OnItemAdded(int newIndex);
    }
    /// <summary>
    /// Stores no selection of its own: the focused row is the selected row, and most operations are
    /// empty.
    /// </summary>
    public class DataGridSingleSelectionController : DataGridSelectionControllerBase {
        public DataGridSingleSelectionController(DataGridControl dataGrid) : base(dataGrid) { }
        /// <summary>
        /// Compares visible indexes; a negative index is never selected, even when it equals the
        /// focused one.
        /// </summary>
        public override bool IsSelected(int index) { return index > -1 && DataControl.FocusedVisibleIndex == index; }
        public override bool IsItemSelected(int rowIndex) { return DataControl.FocusedRowIndex == rowIndex; }
        /// <summary>
        /// The index is ignored; whatever row has focus becomes the selection.
        /// </summary>
        public override void SetSelected(int index) { OnFocusedItemChanged(); }
        public override void OnFocusedItemChanged() {
            UpdateSelectedItems(CollectionChangeAction.Refresh, null);
        }
        /// <summary>
        /// With exactly one selected item and a focused item, that item is replaced in place rather
        /// than cleared and re-added. Otherwise the list is cleared and the focused item, if any,
        /// is added, which leaves it empty when nothing is focused.
        /// </summary>
        public override void UpdateSelectedItems(CollectionChangeAction changeType, object item) {
            if(!DataControl.HasSelectedItems)
                return;
            IList selectedItems = DataControl.SelectedItems;
            if(selectedItems.Count == 1 && DataControl.FocusedItem != null) {
                selectedItems[0] = DataControl.FocusedItem;
                return;
            }
            selectedItems.Clear();
            if(DataControl.FocusedItem != null)
                selectedItems.Add(DataControl.FocusedItem);
        }
        public override void SelectItems(IList items) {
        }
        public override void BeginSelection() {

        }
        public override void ClearSelection() {

        }
        public override void EndSelection() {

        }
        public override void SelectAll() {

        }
        public override void SelectItem(int rowIndex) {

        }
        public override void CancelSelection() {

        }
        public override void UnselectItem(int rowIndex) {

        }
        public override void SelectRange(int startRowIndex, int endRowIndex) {

        }
        public override void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton = true) {

        }
        public override void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true) {

        }
        public override void ProcessKey(int index, Key key, KeyModifiers keyModifiers) {

        }
        public override void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e) {

        }
        public override IEnumerable<object> GetSelectedItems() {
            return Enumerable.Empty<object>();
        }
        /// <summary>
        /// Yields zero or one index: the focused row, when the data controller accepts it as valid.
        /// </summary>
        public override IEnumerable<int> GetSelectedRowIndexes() {
            if(DataControl.DataController.IsValidRowIndex(DataControl.FocusedRowIndex))
                yield return DataControl.FocusedRowIndex;
        }
        public override void SetSelected(object item, bool selected) { }
        public override void OnItemRemoved(int oldIndex) { }
        public override void OnItemAdded(int newIndex) { }
    }
    /// <summary>
    /// Stores the selection as row indexes in a DataGridSelection and tracks AnchorRowIndex, the
    /// fixed end of Shift ranges. An AnchorRowIndex of Int32.MinValue means there is no anchor.
    /// </summary>
    public class DataGridMultipleSelectionController : DataGridSelectionControllerBase {
        public DataGridMultipleSelectionController(DataGridControl dataGrid) : base(dataGrid) {
            // CreateSelectionData is virtual, so a subclass can supply its own DataGridSelection.
            this.Selection = CreateSelectionData();
        }
        protected internal DataGridSelection Selection { get; }
        protected internal int AnchorRowIndex { get; set; }
        public override int Count => Selection.Count;
        /// <summary>
        /// A right-button press on an already-selected row leaves the selection alone, and so does
        /// a plain left press while several rows are selected. In the plain-left case,
        /// ProcessPointerReleasedOnRow later narrows the selection to that row. All other presses
        /// go through ProcessSelection, with the previously focused row passed as the fallback
        /// anchor.
        /// </summary>
        public override void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton) {
            int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(index);
            // Int32.MinValue from the mapping means no row sits at that visible index.
            if(rowIndex == Int32.MinValue)
                return;
            if(IsItemSelected(rowIndex)) {
                if(!isLeftButton || (Selection.Count > 1 && keyModifiers == KeyModifiers.None)) {
                    if(!DataControl.KeepSelectedOnClick)
                        DataControl.CanShowEditorOnNavigation = false;
                    return;
                }
            }
            ProcessSelection(keyModifiers, rowIndex, DataControl.GetRowIndexByVisibleRowIndex(oldIndex), true);
        }
        /// <summary>
        /// Completes the case deferred by the press. Only a plain left release on the focused,
        /// selected row, while several rows are selected and KeepSelectedOnClick is off, collapses
        /// the selection to that row.
        /// </summary>
        public override void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true) {
            if(keyModifiers != KeyModifiers.None || DataControl.FocusedVisibleIndex != index)
                return;
            int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(index);
            if(rowIndex == Int32.MinValue)
                return;
            if(IsItemSelected(rowIndex) && isLeftButton && Selection.Count > 1 && !DataControl.KeepSelectedOnClick) {
                ProcessSelection(KeyModifiers.None, rowIndex, Int32.MinValue, true);
            }
        }
        /// <summary>
        /// Ctrl+A selects all, and Ctrl+Space behaves like a Ctrl-click on the row at index. Other
        /// keys act only if IsNavigationKey accepts them. Tab replaces the selection with the
        /// focused row. For the remaining keys the focused row is the target and the row at index
        /// is passed as the previous row.
        /// </summary>
        public override void ProcessKey(int index, Key key, KeyModifiers keyModifiers) {
            if(keyModifiers == KeyModifiers.Control) {
                if(key == Key.A) {
                    Selection.SelectAll();
                    return;
                }
                else if(key == Key.Space) {
                    ProcessPointerPressedOnRow(index, -1, keyModifiers, true);
                    return;
                }
            }
            if(!IsNavigationKey(key))
                return;
            if(key == Key.Tab) {
                if(DataControl.FocusedRowIndex != Int32.MinValue) SelectItem(DataControl.FocusedRowIndex, false);
                return;
            }
            if(DataControl.FocusedRowIndex != Int32.MinValue) ProcessSelection(keyModifiers, DataControl.FocusedRowIndex, DataControl.GetRowIndexByVisibleRowIndex(index), false);
        }

        /// <summary>
        /// Replaces the whole selection with the row at a visible index and makes that row the
        /// anchor, all as one Begin/End batch.
        /// </summary>
        public override void SetSelected(int index) {
            int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(index);
            if(rowIndex == Int32.MinValue)
                return;
            Selection.BeginSelection();
            try {
                Selection.Clear();
                Selection.SetSelected(rowIndex, true);
                AnchorRowIndex = rowIndex;
            }
            finally { Selection.EndSelection(); }
        }
        public override bool IsSelected(int index) {
            return IsItemSelected(DataControl.GetRowIndexByVisibleRowIndex(index));
        }
        public override bool IsItemSelected(int rowIndex) { return Selection.IsSelected(rowIndex); }
        public override void SelectItem(int rowIndex) { Selection.SetSelected(rowIndex, true); }
        public override void UnselectItem(int rowIndex) { Selection.SetSelected(rowIndex, false); }
        public override void BeginSelection() { Selection.BeginSelection(); }
        public override void EndSelection() { Selection.EndSelection(); }
        public override void CancelSelection() { Selection.CancelSelection(); }
        public override void SelectAll() { Selection.SelectAll(); }
        public IEnumerable<int> GetSelectedDataRowsIndexes() {
            return Selection.GetSelectedItems();
        }
        public override IEnumerable<int> GetSelectedRowIndexes() {
            return Selection.GetSelectedRowIndexes();
        }
        /// <summary>
        /// Without Shift, a Ctrl key move only moves the anchor and leaves the selection as it is,
        /// a Ctrl-click toggles the row, and a plain click or key replaces the selection. With
        /// Shift, the range from the anchor to rowIndex is selected, replacing the selection unless
        /// Ctrl is also held. Example: with the anchor at row 2, a Shift-click on row 5 clears and
        /// then selects the visible rows from 2 through 5.
        /// </summary>
        void ProcessSelection(KeyModifiers modifiers, int rowIndex, int oldRowIndex, bool isOnClick) {
            bool addToSelection = modifiers.HasFlag(KeyModifiers.Control);
            if(!modifiers.HasFlag(KeyModifiers.Shift)) {
                if(addToSelection && !isOnClick) {
                    AnchorRowIndex = rowIndex;
                    return;
                }
                if(isOnClick && addToSelection)
                    DataControl.CanShowEditorOnNavigation = false;
                SelectItem(rowIndex, addToSelection);
                return;
            }
            if(isOnClick)
                DataControl.CanShowEditorOnNavigation = false;
            // Without an anchor, the previously focused row serves as one.
            if(AnchorRowIndex == Int32.MinValue)
                AnchorRowIndex = oldRowIndex;
            SelectRange(rowIndex, addToSelection);
        }
        /// <summary>
        /// Returns early when the row is already the only selection, which avoids a clear and
        /// reselect. Without addToSelection the selection is cleared first, so the inversion always
        /// selects; with it, the row is toggled. In both cases the row becomes the anchor.
        /// </summary>
        void SelectItem(int rowIndex, bool addToSelection) {
            if(!addToSelection) {
                if(IsItemSelected(rowIndex) && Selection.Count == 1)
                    return;
                Selection.BeginSelection();
                Selection.Clear();
            }
            InvertItemSelection(rowIndex);
            if(!addToSelection)
                Selection.EndSelection();
            AnchorRowIndex = rowIndex;
        }
        void InvertItemSelection(int rowIndex) {
            if(IsItemSelected(rowIndex))
                Selection.SetSelected(rowIndex, false);
            else
                Selection.SetSelected(rowIndex, true);
        }
        /// <summary>
        /// The Int32.MinValue check comes before Clear, so a missing anchor or row keeps the
        /// existing selection intact.
        /// </summary>
        void SelectRange(int rowIndex, bool addToSelection) {
            if(rowIndex == Int32.MinValue || AnchorRowIndex == Int32.MinValue)
                return;
            if(!addToSelection) {
                Selection.BeginSelection();
                Selection.Clear();
            }
            SelectRange(AnchorRowIndex, rowIndex);
            if(!addToSelection)
                Selection.EndSelection();
        }

        /// <summary>
        /// Works on visible positions, so a range covers exactly the rows shown between its two
        /// ends, group rows included, whose negative indexes DataGridSelection keeps apart. An end
        /// that is not currently visible cancels the range. Example: start row 7 at visible 4 and
        /// end row 2 at visible 1 are swapped, and visible rows 1 to 4, four rows in all, are
        /// selected.
        /// </summary>
        public override void SelectRange(int startRowIndex, int endRowIndex) {
            if(startRowIndex == Int32.MinValue || endRowIndex == Int32.MinValue)
                return;
            if(startRowIndex == endRowIndex) {
                Selection.SetSelected(startRowIndex, true);
                return;
            }
            int startIndex = DataControl.GetVisibleRowIndexByRowIndex(startRowIndex);
            int endIndex = DataControl.GetVisibleRowIndexByRowIndex(endRowIndex);
            if(startIndex < 0 || endIndex < 0)
                return;
            if(startIndex > endIndex)
                Swap(ref startIndex, ref endIndex);
            Selection.BeginSelection();
            try {
                for(int i = startIndex; i <= endIndex; i++) {
                    int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(i);
                    Selection.SetSelected(rowIndex, true);
                }
            }
            finally {
                Selection.EndSelection();
            }
        }

        /// <summary>
        /// Only drops the anchor when it points at the given row; the selection itself is not
        /// changed here.
        /// </summary>
        public void UnselectItemOnRemove(int rowIndex) {
            if(AnchorRowIndex == rowIndex)
                AnchorRowIndex = Int32.MinValue;
        }
        /// <summary>
        /// Also clears the anchor, so the next Shift range falls back to the previously focused
        /// row.
        /// </summary>
        public override void ClearSelection() {
            Selection.Clear();
            AnchorRowIndex = Int32.MinValue;
        }
        protected virtual DataGridSelection CreateSelectionData() {
            return new DataGridSelection(this);
        }
        /// <summary>
        /// Called from DataGridSelection for each change made while selection is not locked.
        /// SelectedItems is updated from the row's source item before the grid is notified. For
        /// Refresh the row index is Int32.MinValue.
        /// </summary>
        protected internal virtual void OnSelectionChanged(CollectionChangeAction changeType, int rowIndex) {
            UpdateSelectedItems(changeType, DataControl.GetSourceItemByRowIndex(rowIndex));
            DataControl.OnSelectionChanged(changeType, rowIndex);
        }

        /// <summary>
        /// Data rows only; group rows are left out.
        /// </summary>
        public override IEnumerable<object> GetSelectedItems() {
            return Selection.GetSelectedItems().Select(x => DataControl.GetSourceItemByRowIndex(x));
        }
        public override void SetSelected(object item, bool selected) {
            int rowIndex = DataControl.DataController.GetRowIndexByItem(item);
            Selection.SetSelected(rowIndex, selected);
        }
        /// <summary>
        /// Builds a map from source item to row index over the visible data rows, then selects each
        /// requested item found in it. Null, hidden or unknown items are skipped, and if one item
        /// appears on several rows the last row wins. A null list just clears the selection, and
        /// the finally still runs EndSelection after that early return.
        /// </summary>
        public override void SelectItems(IList items) {
            BeginSelection();
            try {
                ClearSelection();
                if(items == null)
                    return;
                Dictionary<object, int> rows = new Dictionary<object, int>();
                for(int i = 0; i < DataControl.VisibleRowCount; i++) {
                    int rowIndex = DataControl.DataController.GetRowIndex(i);
                    if(!DataControl.IsGroupRow(rowIndex)) {
                        object obj = DataControl.GetSourceItemByRowIndex(rowIndex);
                        if(obj != null)
                            rows[obj] = rowIndex;
                    }
                }
                foreach(object obj in items) {
                    int rowIndex;
                    if(obj != null && rows.TryGetValue(obj, out rowIndex))
                        SelectItem(rowIndex);
                }
            }
            finally {
                EndSelection();
            }
        }
        public override void OnFocusedItemChanged() {
        }
        /// <summary>
        /// Uses the dictionary as a set of row keys with null values. Group rows are excluded, null
        /// keys are skipped, and Dictionary.Add throws if two selected rows share a key.
        /// </summary>
        public override Dictionary<object, object> GetSelectedDataRowKeys() {
            Dictionary<object, object> selection = new Dictionary<object, object>();
            foreach(int row in GetSelectedDataRowsIndexes()) {
                int sourceItemIndex = DataControl.GetSourceItemIndexByRowIndex(row);
                object key = DataControl.DataController.GetRowKey(sourceItemIndex);
                if(key != null)
                    selection.Add(key, null);
            }
            return selection;
        }
        /// <summary>
        /// Forwards row removals and insertions so the stored indexes shift with the rows; see
        /// DataGridSelection.ShiftRowIndexes.
        /// </summary>
        public override void OnItemRemoved(int oldRowIndex) {
            Selection.OnItemRemoved(oldRowIndex);
        }

        public override void OnItemAdded(int newIndex) {
            Selection.OnItemAdded(newIndex);
        }
    }
}
