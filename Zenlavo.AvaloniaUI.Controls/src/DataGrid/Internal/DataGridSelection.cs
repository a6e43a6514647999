/*
 * Keeps the data grid's multi-selection as a set of integer row indexes, in which non-negative
 * keys are data rows and negative keys are group rows. It reports each change to the owning
 * DataGridMultipleSelectionController. When rows are inserted or removed, OnItemAdded and
 * OnItemRemoved shift the stored indexes so they keep pointing at the same rows. Both shifts run
 * inside a BeginSelection/EndSelection bracket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    public class DataGridSelection : SelectionDataBase<int> {
        public DataGridSelection(DataGridMultipleSelectionController selectionController) : base(selectionController) { }
        protected DataGridMultipleSelectionController SelectionController { get { return (DataGridMultipleSelectionController)base.SelectionController; } }
        protected DataGridControl DataControl { get { return (DataGridControl)base.DataControl; } }
        /// <summary>
        /// Data rows only, in ascending order; GetSelectedItems exposes exactly this set.
        /// </summary>
        IEnumerable<int> SelectedRows { get { return Selection.Keys.Where(x => x > -1).OrderBy(x => x); } }
        /// <summary>
        /// Group rows only, in ascending order, so the most negative index comes first.
        /// </summary>
        IEnumerable<int> SelectedGroupRows { get { return Selection.Keys.Where(x => x < 0).OrderBy(x => x); } }
        protected override IEnumerable<int> GetAllVisibleItems() {
            for(int i = 0; i < DataControl.VisibleRowCount; i++) {
                yield return DataControl.GetRowIndexByVisibleRowIndex(i);
            }
        }
        public override IEnumerable<int> GetSelectedItems() { return SelectedRows; }
        /// <summary>
        /// Refresh changes carry no single row, so Int32.MinValue is passed in place of the index.
        /// </summary>
        protected override void OnSelectionChangedCore(CollectionChangeAction changeType, int index) {
            if(IsSelectionLocked)
                return;
            SelectionController.OnSelectionChanged(changeType, changeType == CollectionChangeAction.Refresh ? Int32.MinValue : index);
        }
        /// <summary>
        /// The finally block makes EndSelection run even when the action throws.
        /// </summary>
        protected void DoLockedSelectionAction(Action action) {
            try {
                BeginSelection();
                action.Invoke();
            }
            finally {
                EndSelection();
            }
        }

        /// <summary>
        /// The removed row is unselected before the shift; otherwise its own key would be moved
        /// down and select the row before it.
        /// </summary>
        public void OnItemRemoved(int oldRowIndex) {
            DoLockedSelectionAction(delegate () {
                SetSelected(oldRowIndex, false, null);
                ShiftRowIndexes(oldRowIndex, false);
            });
        }
        public void OnItemAdded(int newRowIndex) {
            DoLockedSelectionAction(delegate () {
                ShiftRowIndexes(newRowIndex, true);
            });
        }
        /// <summary>
        /// Moves every selected index at or beyond rowIndex by one, among data rows or among group
        /// rows depending on the sign of rowIndex. Keys are processed starting with the one
        /// farthest in the direction of movement, so a moved key never lands on a key not yet
        /// moved. Example: removing row 5 with {3,7,8} selected handles 7→6 and then 8→7, giving
        /// {3,6,7}.
        /// </summary>
        void ShiftRowIndexes(int rowIndex, bool increment) {
            bool group = rowIndex < 0;
            // Group indexes grow more negative further along, so the direction is flipped for
            // them. Example: adding a group at -3 with {-5,-3,-1} selected uses a delta of -1 and
            // gives {-6,-4,-1}.
            if(rowIndex < 0)
                increment = !increment;
            IEnumerable<int> items = group ? SelectedGroupRows : SelectedRows;
            int indexDelta = increment ? 1 : -1;
            if(!increment)
                items = items.Reverse();
            List<int> rows = items.ToList();
            for(int i = rows.Count - 1; i >= 0; i--) {
                int row = rows[i];
                if(Math.Abs(row) >= Math.Abs(rowIndex)) {
                    Selection.Remove(row);
                    SetSelected(row + indexDelta, true, null);
                }
            }
        }
        /// <summary>
        /// Unlike GetSelectedItems, this includes group rows; their negative indexes sort first.
        /// </summary>
        public IEnumerable<int> GetSelectedRowIndexes() {
            return Selection.Keys.OrderBy(x => x);
        }
    }
}
