/*
 * Builds the commands a data control exposes to menus and bindings, pairing each action on the
 * control or on a column with a can-execute check. Every lambda captures the control, so
 * availability comes from the control's state at the moment it is queried, not from its state when
 * the commands were created.
 */
using System.Windows.Input;
using System.ComponentModel;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class DataControlCommands {
        public DataControlCommands(DataControlBase dataControl) {
            // All three sort commands go through ChangeColumnSortDirectionCore; passing null as
            // the direction is how sorting is cleared.
            SortColumnAscending = new DelegateCommand<ColumnBase>(
                column => dataControl.ChangeColumnSortDirectionCore(column, ListSortDirection.Ascending),
                column => dataControl.CanSortColumnAscending(column));
            SortColumnDescending = new DelegateCommand<ColumnBase>(
                column => dataControl.ChangeColumnSortDirectionCore(column, ListSortDirection.Descending),
                column => dataControl.CanSortColumnDescending(column));
            ClearColumnSorting = new DelegateCommand<ColumnBase>(
                column => dataControl.ChangeColumnSortDirectionCore(column, null),
                column => dataControl.CanClearColumnSorting(column));

            ShowSearchPanel = new DelegateCommand(
                () => dataControl.ShowSearchPanel(),
                () => dataControl.CanShowSearchPanel);
            HideSearchPanel = new DelegateCommand(
                () => dataControl.HideSearchPanel(),
                () => dataControl.CanHideSearchPanel);

            // The column chooser commands are enabled only on desktop platforms as reported by
            // PlatformHelper, and each one only when the chooser is in the opposite state.
            ShowColumnChooser = new DelegateCommand(
                () => dataControl.ShowColumnChooser(),
                () => !dataControl.IsColumnChooserVisible && PlatformHelper.IsDesktop());
            HideColumnChooser = new DelegateCommand(
                () => dataControl.HideColumnChooser(),
                () => dataControl.IsColumnChooserVisible && PlatformHelper.IsDesktop());

            // These set FixedMode on the column directly rather than going through the control,
            // and they are disabled for a null parameter or for a column already in the target
            // mode.
            SetFixedModeLeft = new DelegateCommand<ColumnBase>(
                column => column.FixedMode = FixedMode.Left,
                column => column is not null && column.FixedMode != FixedMode.Left);
            SetFixedModeNone = new DelegateCommand<ColumnBase>(
                column => column.FixedMode = FixedMode.None,
                column => column is not null && column.FixedMode != FixedMode.None);
            SetFixedModeRight = new DelegateCommand<ColumnBase>(
                column => column.FixedMode = FixedMode.Right,
                column => column is not null && column.FixedMode != FixedMode.Right);
            // Fitting one column requires a column parameter whose ActualAllowBestFit is true.
            // Fitting all columns is enabled as soon as any visible column allows it, e.g. three
            // visible columns with only one allowing it still enable the command.
            BestFitColumn = new DelegateCommand<ColumnBase>(
                x => dataControl.BestFitCore(x),
                x => x is not null && x.ActualAllowBestFit);
            BestFitAllColumns = new DelegateCommand(
                () => dataControl.BestFitAllColumnsCore(),
                () => dataControl.VisibleColumns.Any(x => x.ActualAllowBestFit));
            // Reset needs both the control-level permission and at least one visible column with
            // AllowRestoreWidth set.
            ResetColumnWidth = new DelegateCommand(
                () => dataControl.ResetColumnWidthCore(),
             () => dataControl.AllowResetColumnWidthCore && dataControl.VisibleColumns.Any(x => x.AllowRestoreWidth));
        }

        public ICommand SortColumnAscending { get; }
        public ICommand SortColumnDescending { get; }
        public ICommand ClearColumnSorting { get; }

        public ICommand ShowSearchPanel { get; }
        public ICommand HideSearchPanel { get; }

        public ICommand ShowColumnChooser { get; }
        public ICommand HideColumnChooser { get; }

        public ICommand SetFixedModeLeft { get; }
        public ICommand SetFixedModeNone { get; }
        public ICommand SetFixedModeRight { get; }

        public ICommand BestFitColumn { get; }
        public ICommand BestFitAllColumns { get; }
        public ICommand ResetColumnWidth { get; }
    }
}
