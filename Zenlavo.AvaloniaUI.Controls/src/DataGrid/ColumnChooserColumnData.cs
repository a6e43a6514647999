/*
 * Builds one column-chooser entry for a column. It holds the column and a flag that says whether
 * the entry can be toggled. The flag is computed once, when the entry is constructed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModelBase = Zenlavo.Common.Contracts.Internal.Mvvm.ViewModelBase;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid
{
    public partial class ColumnChooserColumnData : ViewModelBase
    {
        [ObservableProperty]
        bool isEnabled;

        public ColumnChooserColumnData(ColumnBase column)
        {
            Column = column;
            // Enabled only if the column is not grouped (or grouped columns are shown) and at
            // least one other column would stay visible. Example: if the only visible column is
            // this one, Count is 1 and VisibleColumns[0] == column, so the entry is disabled.
            IsEnabled = (!column.IsGrouped || column.DataControl.ShowGroupedColumnsCore)
                && (VisibleColumns.Count > 1 || (VisibleColumns.Count == 1 && VisibleColumns[0] != column));
        }

        protected VisibleColumnCollection VisibleColumns => Column.DataControl.VisibleColumns;

        [ObservableProperty]
        ColumnBase column;

    }
}
