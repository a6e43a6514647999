/*
 * Exposes grid grouping actions as relay commands tied to one DataGridControl, each pairing an
 * action with a can-execute predicate that reads the grid's current state. The commands hold no
 * state of their own, and nothing here raises CanExecuteChanged, so enabled states reflect the
 * grid only when CanExecute is evaluated again.
 */
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class DataGridControlCommands : DataControlCommands {
        public IRelayCommand ShowGroupPanel { get; }
        public IRelayCommand HideGroupPanel { get; }

        public IRelayCommand GroupByColumn { get; }
        public IRelayCommand UngroupByColumn { get; }

        public IRelayCommand ExpandAllGroups { get; }
        public IRelayCommand CollapseAllGroups { get; }

        public DataGridControlCommands(DataGridControl dataGrid) : base(dataGrid) {
            // Show and hide are mutually exclusive: each can run only while the panel is in the
            // opposite state.
            ShowGroupPanel = new RelayCommand(() => dataGrid.ShowGroupPanel = true, () => dataGrid.ShowGroupPanel == false);
            HideGroupPanel = new RelayCommand(() => dataGrid.ShowGroupPanel = false, () => dataGrid.ShowGroupPanel == true);

            // Grouping needs a column the grid allows to group that is not grouped yet, and a null
            // column fails the IsGrouped check. It is also blocked when only one column is
            // visible, unless ShowGroupedColumns is set.
            GroupByColumn = new RelayCommand<ColumnBase?>(column => dataGrid.GroupByColumn(column), column => dataGrid.CanGroupColumn(column) && column?.IsGrouped == false && (dataGrid.VisibleColumns.Count > 1 || dataGrid.ShowGroupedColumns));
            UngroupByColumn = new RelayCommand<ColumnBase?>(column => dataGrid.UngroupByColumn(column), column => dataGrid.CanGroupColumn(column) && column?.IsGrouped == true);

            // The action ignores its column argument, while the predicate is the grid's own
            // CanExpandOrCollapseAllGroups method group, which does receive it.
            ExpandAllGroups = new RelayCommand<ColumnBase?>(column => dataGrid.ExpandAllGroups(), dataGrid.CanExpandOrCollapseAllGroups);
            CollapseAllGroups = new RelayCommand<ColumnBase?>(column => dataGrid.CollapseAllGroups(), dataGrid.CanExpandOrCollapseAllGroups);
        }
    }
}
