/*
 * Routes pointer clicks and the arrow, plus and minus keys for the data grid, adding group-row
 * behavior on top of the shared navigation controller. On a focused group row, Right and Left
 * first expand or collapse the group, and only then move to the next or previous row. Plus and
 * Minus only change the expand state, and a left double-click toggles it. On data rows with cell
 * navigation, Right and Left move between cells instead.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    public class DataGridNavigationController : DataControlNavigationController {
        public DataGridNavigationController(DataGridControl dataGrid)
            : base(dataGrid) {
        }
        /// <summary>
        /// Narrows the base control to DataGridControl; the cast holds because the constructor only
        /// accepts a DataGridControl.
        /// </summary>
        protected DataGridControl DataControl { get { return (DataGridControl)base.DataControl; } }
        /// <summary>
        /// The index arrives as a visible index and is mapped to a row index first. If
        /// RaiseClickOnRow reports the click as handled, nothing else happens. Otherwise only a
        /// left double-click on a group row acts, toggling it.
        /// </summary>
        protected override void OnRowClick(int index, bool isLeftButton, int clickCount) {
            int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(index);
            if(DataControl.RaiseClickOnRow(rowIndex, clickCount, isLeftButton))
                return;
            if(isLeftButton && clickCount == 2 && DataControl.IsGroupRow(rowIndex))
                ToggleGroupRowExpandState(rowIndex);
        }
        void ToggleGroupRowExpandState(int groupRowIndex) {
            if(!DataControl.IsGroupRowExpanded(groupRowIndex))
                DataControl.ExpandGroupRow(groupRowIndex);
            else
                DataControl.CollapseGroupRow(groupRowIndex);
        }
        /// <summary>
        /// Evaluated on each key press against the current focused row, so it follows focus
        /// changes.
        /// </summary>
        bool IsGroupRowFocused { get { return DataControl.IsGroupRow(DataControl.FocusedRowIndex); } }
        /// <summary>
        /// Group rows take priority over cell navigation: with a collapsed group focused, the first
        /// Right expands it and the second moves to the next row. The group-row branch always
        /// returns false; only the cell move reports its own result.
        /// </summary>
        protected override bool OnRight(KeyModifiers modifiers) {
            if(IsCellNavigation && !IsGroupRowFocused)
                return DataControl.MoveNextCellCore(false);
            if(IsGroupRowFocused) {
                if(!DataControl.IsGroupRowExpanded(DataControl.FocusedRowIndex))
                    DataControl.ExpandGroupRow(DataControl.FocusedRowIndex);
                else
                    DataControl.MoveNextRowCore();
            }
            return false;
        }
        /// <summary>
        /// Mirror of OnRight: an expanded focused group collapses first, and a collapsed one moves
        /// focus to the previous row.
        /// </summary>
        protected override bool OnLeft(KeyModifiers modifiers) {
            if(IsCellNavigation && !IsGroupRowFocused)
                return DataControl.MovePrevCellCore(false);
            if(IsGroupRowFocused) {
                if(DataControl.IsGroupRowExpanded(DataControl.FocusedRowIndex))
                    DataControl.CollapseGroupRow(DataControl.FocusedRowIndex);
                else
                    DataControl.MovePrevRowCore(false);
            }
            return false;
        }
        /// <summary>
        /// Returns true only when it actually expanded a collapsed focused group; on data rows or
        /// already-expanded groups it does nothing and returns false.
        /// </summary>
        protected override bool OnPlus(KeyModifiers modifiers) {
            if(IsGroupRowFocused && !DataControl.IsGroupRowExpanded(DataControl.FocusedRowIndex)) {
                DataControl.ExpandGroupRow(DataControl.FocusedRowIndex);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same contract as OnPlus, collapsing instead of expanding.
        /// </summary>
        protected override bool OnMinus(KeyModifiers modifiers) {
            if(IsGroupRowFocused && DataControl.IsGroupRowExpanded(DataControl.FocusedRowIndex)) {
                DataControl.CollapseGroupRow(DataControl.FocusedRowIndex);
                return true;
            }
            return false;
        }
    }
}
