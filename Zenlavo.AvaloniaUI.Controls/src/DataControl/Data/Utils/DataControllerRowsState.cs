/*
 * Takes a snapshot of group states, selected data rows and the focused row before the data
 * controller changes, and applies the rows and focus again afterwards. Save and Restore must
 * alternate: IsSaved makes a second Save, or a Restore without a Save, do nothing. Group states
 * are not applied again here; they stay readable through GetGroupNodeState until Restore clears
 * them. Restore matches saved keys against the new visible rows, so rows that moved are still
 * found.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;


namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils
{
    class DataControllerRowsState
    {
        /// <summary>
        /// Focus sentinels with no data or group row behind them, so SaveFocusedRow keeps no key
        /// for either; the first is int.MinValue + 100.
        /// </summary>
        const int AutoFilterRowHandle = -2147483548;
        const int InvalidRowHandle = int.MinValue;
        /// <summary>
        /// Both snapshots are null before the first Save and again after Restore.
        /// </summary>
        Dictionary<GroupNodeKey, GroupNodeState> groupState;
        Dictionary<object, object> rowsState;
        int oldGroupCount;
        protected DataController DataController { get; }
        protected IDataControl DataControl
        {
            get { return DataController.DataControl; }
        }
        protected IDataControlSelectionController SelectionController
        {
            get { return DataControl.SelectionController; }
        }
        public DataControllerRowsState(DataController dataController)
        {
            this.DataController = dataController;
        }
        public bool IsSaved { get; set; }
        public FocusedRowKey FocusedRowKey { get; private set; }
        /// <summary>
        /// Falls back to a fresh default state when nothing is saved or the key is unknown, so it
        /// never returns null.
        /// </summary>
        public GroupNodeState GetGroupNodeState(GroupNodeKey groupKey)
        {
            GroupNodeState state;
            if (groupState != null && groupState.TryGetValue(groupKey, out state))
                return state;
            return new GroupNodeState();
        }
        public void Save()
        {
            if (IsSaved)
                return;
            // Kept so RestoreFocusedRow can tell whether grouping appeared or disappeared since
            // the snapshot.
            oldGroupCount = DataController.GroupNodes.Count;
            groupState = SaveGroupState();
            rowsState = SaveRowsState();
            FocusedRowKey = SaveFocusedRow();
            IsSaved = true;
        }
        public void Restore()
        {
            if (!IsSaved)
                return;
            RestoreRowsState();
            RestoreFocusedRow();
            groupState = null;
            rowsState = null;
            FocusedRowKey = null;
            IsSaved = false;
        }
        Dictionary<GroupNodeKey, GroupNodeState> SaveGroupState()
        {
            var groupState = new Dictionary<GroupNodeKey, GroupNodeState>();
            for (int i = 0; i < DataController.GroupNodes.Count; i++)
            {
                var group = DataController.GroupNodes[i];
                var groupKey = new GroupNodeKey(group);
                // Group rows are selected through negative indices: group i is -i - 1, so group 0
                // is -1 and group 2 is -3.
                groupState[groupKey] = new GroupNodeState()
                {
                    IsExpanded = group.IsExpanded,
                    IsSelected = SelectionController.IsItemSelected(-i - 1),
                };
            }
            return groupState;
        }
        Dictionary<object, object> SaveRowsState()
        {
            return SelectionController.GetSelectedDataRowKeys();
        }
        FocusedRowKey SaveFocusedRow()
        {
            // A null key makes RestoreFocusedRow leave focus untouched.
            if (DataControl.FocusedRowIndex == AutoFilterRowHandle || DataControl.FocusedRowIndex == InvalidRowHandle)
                return null;
            // A group row is keyed by its GroupNodeKey, and a data row by the row key of its
            // source index.
            if (DataController.IsGroupRow(DataControl.FocusedRowIndex))
            {
                var group = DataController.GetGroupNode(DataControl.FocusedRowIndex);
                return new FocusedRowKey() { RowKey = new GroupNodeKey(group) };
            }
            int rowSourceIndex = DataController.GetSourceIndexByRowIndex(DataControl.FocusedRowIndex);
            return new FocusedRowKey() { RowKey = DataController.GetRowKey(rowSourceIndex) };
        }
        void RestoreRowsState()
        {
            if (rowsState.Count == 0 && FocusedRowKey == null)
                return;
            // Only data row keys are matched in the loop, so a group key leaves RowIndex unset.
            bool hasFocusedRowKey = FocusedRowKey != null && !(FocusedRowKey.RowKey is GroupNodeKey);
            for (int i = 0; i < DataController.VisibleSourceIndexes.Count; i++)
            {
                // i is the visible row index used for selection and focus, and rowIndex holds the
                // source index found for it.
                int rowIndex = DataController.GetSourceIndexByRowIndex(i);
                var dataRowKey = DataController.GetRowKey(rowIndex);
                if (dataRowKey is null) continue;
                if (rowsState.ContainsKey(dataRowKey))
                {
                    DataControl.SelectionController.SelectItem(i);
                    // Removing each matched key makes Count the number still unmatched, which the
                    // early break below relies on.
                    rowsState.Remove(dataRowKey);
                }
                if (hasFocusedRowKey && dataRowKey.Equals(FocusedRowKey.RowKey))
                {
                    FocusedRowKey.RowIndex = i;
                    // The loop stops only once focus is found and every saved selection is
                    // matched.
                    if (rowsState.Count == 0)
                        break;
                }
            }
        }
        void RestoreFocusedRow()
        {
            // An index is only reused when grouping did not switch on or off. For example, 0
            // groups before and 3 after gives false, so focus moves to the first row.
            bool AllowRestoreFocusedRowIndex()
            {
                if (oldGroupCount == 0)
                    return DataController.GroupNodes.Count == 0;
                return DataController.GroupNodes.Count != 0;
            }
            if (FocusedRowKey == null)
                return;
            if (AllowRestoreFocusedRowIndex())
            {
                // Without a matched index, the control's current focused index is used.
                int rowIndex = FocusedRowKey.RowIndex.HasValue ? FocusedRowKey.RowIndex.Value : DataControl.FocusedRowIndex;
                DataControl.FocusedRowIndex = DataController.IsValidRowIndex(rowIndex) ? rowIndex : DataController.GetRowIndex(0);
            }
            else
            {
                DataControl.FocusedRowIndex = DataController.GetRowIndex(0);
            }
            DataControl.UpdateFocusedRowVisibleIndex();
        }
    }
}
