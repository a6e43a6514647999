/*
 * Bundles the data control's user actions as CommunityToolkit relay commands bound to one
 * DataControlBase instance. Each command forwards its execute and can-execute logic to that
 * control, except the fixed-mode commands, which set the column's FixedMode directly. Sorting and
 * fixed-mode commands take a ColumnBase as their parameter. Search-panel and column-chooser
 * commands take no parameter.
 */
using Avalonia;
using CommunityToolkit.Mvvm.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
	public class DataControlCommands {
		public IRelayCommand SortColumnAscending { get; }
		public IRelayCommand SortColumnDescending { get; }
		public IRelayCommand ClearColumnSorting { get; }
		public IRelayCommand ShowSearchPanel { get; }
		public IRelayCommand HideSearchPanel { get; }
		public IRelayCommand ShowColumnChooser { get; }
		public IRelayCommand HideColumnChooser { get; }

		public IRelayCommand SetFixedModeLeft { get; }
		public IRelayCommand SetFixedModeNone { get; }
		public IRelayCommand SetFixedModeRight { get; }

		public DataControlCommands(DataControlBase dataControl) {
			SortColumnAscending = new RelayCommand<ColumnBase>(column => dataControl.ChangeColumnSortDirectionCore(column, System.ComponentModel.ListSortDirection.Ascending), column => dataControl.CanSortColumnAscending(column));
			SortColumnDescending = new RelayCommand<ColumnBase>(column => dataControl.ChangeColumnSortDirectionCore(column, System.ComponentModel.ListSortDirection.Descending), column => dataControl.CanSortColumnDescending(column));
			// A null direction removes the column's sorting instead of choosing an order.
			ClearColumnSorting = new RelayCommand<ColumnBase>(column => dataControl.ChangeColumnSortDirectionCore(column, null), column => dataControl.CanClearColumnSorting(column));
			ShowSearchPanel = new RelayCommand(() => dataControl.ShowSearchPanel(false), () => dataControl.CanShowSearchPanel);
			HideSearchPanel = new RelayCommand(() => dataControl.HideSearchPanel(), () => dataControl.CanHideSearchPanel);
			// The column-chooser commands are enabled only on desktop platforms. Each one is
			// enabled only while the chooser is not already in the state the command would
			// produce.
			ShowColumnChooser = new RelayCommand(() => dataControl.ShowColumnChooser(), () => !dataControl.IsColumnChooserVisible && Utils.PlatformHelper.IsDesktop());
			HideColumnChooser = new RelayCommand(() => dataControl.HideColumnChooser(), () => dataControl.IsColumnChooserVisible && Utils.PlatformHelper.IsDesktop());

			// A fixed-mode command is disabled for a null column, and also when the column already
			// has the mode that command sets.
			SetFixedModeLeft = new RelayCommand<ColumnBase>(column => column.FixedMode = FixedMode.Left, column => column != null && column.FixedMode != FixedMode.Left);
			SetFixedModeNone = new RelayCommand<ColumnBase>(column => column.FixedMode = FixedMode.None, column => column != null && column.FixedMode != FixedMode.None);
			SetFixedModeRight = new RelayCommand<ColumnBase>(column => column.FixedMode = FixedMode.Right, column => column != null && column.FixedMode != FixedMode.Right);
		}
	}
}
