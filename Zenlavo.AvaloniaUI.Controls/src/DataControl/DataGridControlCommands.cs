/*
 * Exposes the grid's group-panel and grouping actions as ICommand objects, on top of the base data
 * control commands built for the same grid. Each command pairs a lambda that calls into the grid
 * with a can-execute predicate that reads the grid's current state. The commands therefore keep no
 * state of their own and always reflect the grid as it is when they are queried.
 */
using System.Windows.Input;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.DataControl
{
    public class DataGridControlCommands : DataControlCommands
    {
        public ICommand ShowGroupPanel { get; }

        public ICommand HideGroupPanel { get; }

        public ICommand GroupByColumn { get; }

        public ICommand UngroupByColumn { get; }

        public ICommand ExpandAllGroups { get; }

        public ICommand CollapseAllGroups { get; }

        public DataGridControlCommands(DataGridControl dataGrid)
            : base(dataGrid)
        {
            // Show and Hide are exclusive by their predicates: for any value of ShowGroupPanel
            // exactly one of the two can execute.
            ShowGroupPanel = new DelegateCommand(
                () =>
                {
                    dataGrid.ShowGroupPanel = true;
                },
                () => !dataGrid.ShowGroupPanel);
            HideGroupPanel = new DelegateCommand(
                () =>
                {
                    dataGrid.ShowGroupPanel = false;
                },
                () => dataGrid.ShowGroupPanel);
            // Grouping is refused for a null column or one already grouped. It is also refused
            // when only one column is visible, unless ShowGroupedColumns is true. With two visible
            // columns the check passes whatever ShowGroupedColumns is.
            GroupByColumn = new DelegateCommand<ColumnBase>(
                column =>
                {
                    dataGrid.GroupByColumn(column);
                },
                column => dataGrid.CanGroupColumn(column) && column?.IsGrouped == false && (dataGrid.VisibleColumns.Count > 1 || dataGrid.ShowGroupedColumns));
            UngroupByColumn = new DelegateCommand<ColumnBase>(
                column =>
                {
                    dataGrid.UngroupByColumn(column);
                },
                column => dataGrid.CanGroupColumn(column) && (column?.IsGrouped ?? false));
            // Execute ignores the column parameter, and both expand and collapse share
            // CanExpandOrCollapseAllGroups, passed as a method group that receives the command
            // parameter.
            ExpandAllGroups = new DelegateCommand<ColumnBase>(
                column =>
                {
                    dataGrid.ExpandAllGroups();
                },
                dataGrid.CanExpandOrCollapseAllGroups);
            CollapseAllGroups = new DelegateCommand<ColumnBase>(
                column =>
                {
                    dataGrid.CollapseAllGroups();
                },
                dataGrid.CanExpandOrCollapseAllGroups);
        }
    }
}
