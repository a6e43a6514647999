/*
 * Applies a finished drag-and-drop to the grid's data source. When there is both drag and drop
 * data, the rows are moved within the grid. Drag data alone removes the dragged rows, and drop
 * data with an incoming data object inserts outside items. Each change runs between
 * BeginDataUpdate and EndDataUpdate, and EndDataUpdate also accepts the changes on the source.
 * Before a move or insert, the dragged items take the target row's sort column values, and
 * afterwards they become focused and selected.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    public class DataGridDropHandler {
        public DataGridDropHandler(DataGridControl dataGrid) {
            DataGrid = dataGrid;
        }
        protected DataControl.Data.GridDataController DataController {
            get {
                return DataGrid.DataController;
            }
        }
        protected DataGridControl DataGrid { get; }
        /// <summary>
        /// When no branch matches, for example with no drag data and no data object, the drop is
        /// ignored.
        /// </summary>
        public virtual void Drop(DataControl.DataControlDragDropDataObject dataObject, DataGridDragData dragData, DataGridDropData dropData) {
            if(dragData != null && dropData != null) Move(dragData.RowIndexes, dragData.Items, dropData.TargetRowIndex, dropData.DropPosition);
            else if(dragData != null && dropData == null) Remove(dragData.RowIndexes);
            else if(dragData == null && dropData != null && dataObject != null) Insert(dataObject.Items, dropData.TargetRowIndex, dropData.DropPosition);
        }
        void Move(int[] dragRowIndexes, IEnumerable<object> dragItems, int dropRowIndex, DataControl.DropPosition dropPosition) {
            // Removing the dragged rows shifts later positions down, so each dragged row whose
            // source index lies before the insert point lowers that point by one. For example,
            // insert point 5 with dragged rows at source 1 and 3 becomes 3.
            int CorrectInsertIndex(int insertIndex, int[] c) =>
                insertIndex - c.Where(index => DataGrid.GetSourceItemIndexByRowIndex(index) < insertIndex).Count();
            if(DataController.DataSource == null) return;
            var sourceRowIndex = GetActualDropSourceRowIndex(dropRowIndex);
            BeginDataUpdate();
            try {
                UpdateItemsSortProperties(sourceRowIndex, dragItems, dropPosition);
                // The insert index is computed before Remove, while the source indexes still
                // describe the unchanged list.
                var insertIndex = CalculateInsertIndex(sourceRowIndex, dropPosition);
                insertIndex = CorrectInsertIndex(insertIndex, dragRowIndexes);
                dragItems = DataControl.Internal.DragAndDropListUpdateHelper.ConvertItems(DataController.DataSource, dragItems);
                Remove(dragRowIndexes);
                DataControl.Internal.DragAndDropListUpdateHelper.InsertItems(DataController.DataSource, insertIndex, dragItems);
            }
            finally {
                EndDataUpdate();
            }
            // Runs after EndDataUpdate so that focus and selection apply to the refreshed rows,
            // using the items converted back from the source's form.
            UpdateFocusedAndSelectedItems(DataControl.Internal.DragAndDropListUpdateHelper.ConvertItemsBack(DataController.DataSource, dragItems));
        }
        void Remove(int[] dragRowIndexes) {
            if(DataController.DataSource == null) return;
            BeginDataUpdate();
            try {
                // Dragged rows arrive as row indexes, but the source list is edited by source
                // index.
                var sorceRowIndexes = dragRowIndexes.Select(x => DataGrid.GetSourceItemIndexByRowIndex(x)).ToList();
                DataControl.Internal.DragAndDropListUpdateHelper.RemoveItems(DataController.DataSource, sorceRowIndexes);
            }
            finally {
                EndDataUpdate();
            }
        }
        void Insert(IEnumerable<object> dragItems, int dropRowIndex, DataControl.DropPosition dropPosition) {
            if(DataController.DataSource == null) return;
            var sourceRowIndex = GetActualDropSourceRowIndex(dropRowIndex);
            BeginDataUpdate();
            try {
                var insertIndex = CalculateInsertIndex(sourceRowIndex, dropPosition);
                dragItems = DataControl.Internal.DragAndDropListUpdateHelper.ConvertItems(DataController.DataSource, dragItems);
                DataControl.Internal.DragAndDropListUpdateHelper.InsertItems(DataController.DataSource, insertIndex, dragItems);
                dragItems = DataControl.Internal.DragAndDropListUpdateHelper.ConvertItemsBack(DataController.DataSource, dragItems);
                // Inserting at or before the target pushes it down by the number of inserted
                // items, so the index is shifted to keep pointing at the same target row. For
                // example, target 3, insert at 3 and two items give 5.
                if(sourceRowIndex >= insertIndex) sourceRowIndex += dragItems.Count();
                UpdateItemsSortProperties(sourceRowIndex, dragItems, dropPosition);
            }
            finally {
                EndDataUpdate();
            }
            UpdateFocusedAndSelectedItems(dragItems);
        }
        void UpdateItemsSortProperties(int sourceRowIndex, IEnumerable<object> dragItems, DataControl.DropPosition dropPosition) {
            // A negative index means there is no target row, and a drop inside a row of an
            // ungrouped grid copies no values.
            if(sourceRowIndex < 0 || (dropPosition == DataControl.DropPosition.Inside && DataGrid.GroupCount == 0)) return;
            foreach(var column in DataGrid.SortedColumns) {
                if(column != null && column.FieldName != null) {
                    var sourceItem = DataController.GetItemBySourceIndex(sourceRowIndex);
                    var value = DataController.GetCellValue(sourceItem, column.FieldName);
                    // Every dragged item takes the target's value for each sorted column, so
                    // re-sorting places the items beside the target.
                    dragItems.ForEach(item => DataController.SetCellValue(item, column.FieldName, value));
                }
            }
        }
        void UpdateFocusedAndSelectedItems(IEnumerable<object> itemsToSelect) {
            // The first item takes focus. In single selection mode only the focused row is
            // selected; otherwise every moved or inserted item is selected.
            DataGrid.FocusedItem = itemsToSelect.First();
            DataGrid.UpdateFocusedRowVisibleIndexIfNeeded();
            if(DataGrid.SelectionMode == Zenlavo.AvaloniaUI.Controls.DataControl.RowSelectionMode.Single)
                DataGrid.SelectionController.SelectItem(DataGrid.FocusedRowIndex);
            else DataGrid.SelectionController.SelectItems(itemsToSelect.ToList());
        }
        int GetActualDropSourceRowIndex(int dropRowIndex) {
            // Dropping onto a group row targets the first visible row of that group.
            if(DataController.IsGroupRow(dropRowIndex))
                dropRowIndex = DataController.GetGroupNode(dropRowIndex).FirstVisibleIndex;
            return DataController.GetSourceIndexByRowIndex(dropRowIndex);
        }
        int CalculateInsertIndex(int sourceRowIndex, DataControl.DropPosition position) {
            // With no target row, the items are appended at the end of the source.
            if(sourceRowIndex < 0) return DataController.RowCount;
            var isColumnDescendingSort = DataGrid.SortedColumns.LastOrDefault()?.SortDirection == System.ComponentModel.ListSortDirection.Descending;
            // When the last sorted column is descending, the XOR flips the side. With target 4:
            // After and ascending gives 5, After and descending gives 4, Before and descending
            // gives 5, Before and ascending gives 4.
            if(!(position == DataControl.DropPosition.After ^ isColumnDescendingSort)) return sourceRowIndex;
            return sourceRowIndex + 1;
        }
        void BeginDataUpdate() {
            DataGrid.BeginDataUpdate();
        }
        void EndDataUpdate() {
            // The grid's update ends before AcceptChanges commits the edits on the data source.
            DataGrid.EndDataUpdate();
            DataControl.Internal.DragAndDropListUpdateHelper.AcceptChanges(DataController.DataSource);
        }
    }
}
