/*
 * Connects a data grid to a TableViewModel. It refreshes the grid when the view model, its filters
 * or its rows change, and it decides row visibility by calling the model's filter functions. It
 * also passes clicked cell values to the model's callbacks and removes the focused row when Delete
 * is pressed. The handlers are attached once in the constructor and read DataContext when each
 * event fires, so the grid events act on whatever TableViewModel is current then. A refresh is a
 * BeginDataUpdate call followed at once by EndDataUpdate, with nothing between them.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System.Data;

namespace SyvaRa;

public partial class Table : UserControl
{
    public Table()
    {
        InitializeComponent();
        DataContextChanged += (sender, e) =>
        {
            // The filter and table handlers below capture this view model instance, and they stay
            // attached to it when DataContext later changes.
            if (DataContext is TableViewModel table)
            {
                foreach (var filter in table.Filters)
                {
                    filter.PropertyChanged += (filterSender, filterArgs) =>
                    {
                        if (table.IsAutoUpdate)
                        {
                            dataGridControl.BeginDataUpdate();
                            dataGridControl.EndDataUpdate();
                        }
                    };
                }
                // This is shared across the table's property changes so the same delegate can be
                // detached and re-attached. It stays null, and no row handler exists, until the
                // view model raises its first PropertyChanged.
                DataRowChangeEventHandler? rowChanged = null;
                table.PropertyChanged += (tableSender, tableArgs) =>
                {
                    if (table.IsAutoUpdate)
                    {
                        dataGridControl.BeginDataUpdate();
                        dataGridControl.EndDataUpdate();
                        // When the Filters property itself changes, the filters now in it also get
                        // refresh handlers. Unlike the handlers above, these refresh without
                        // checking IsAutoUpdate.
                        if (tableArgs.PropertyName == nameof(TableViewModel.Filters))
                        {
                            foreach (var filter in table.Filters)
                            {
                                filter.PropertyChanged += (filterSender, filterArgs) =>
                                {
                                    dataGridControl.BeginDataUpdate();
                                    dataGridControl.EndDataUpdate();
                                };
                            }
                        }
                    }
                    // Detaching before attaching keeps the handler on the current DataTable at
                    // most once, however many property changes arrive. Removing a null delegate
                    // does nothing.
                    table.DataTable.RowChanged -= rowChanged;
                    // ??= builds the delegate only on the first pass, so every later -= removes
                    // the same instance.
                    rowChanged ??= (rowSender, rowArgs) =>
                    {
                        if (table.IsAutoUpdate)
                        {
                            // DataTable raises RowChanged inside the call that changed the row.
                            // Catching here keeps a failing refresh or focus lookup from reaching
                            // that caller.
                            try
                            {
                                if (rowArgs.Action == DataRowAction.Add)
                                {
                                    dataGridControl.BeginDataUpdate();
                                    dataGridControl.EndDataUpdate();
                                    dataGridControl.ExpandAllGroups();
                                    // Only added rows move focus, located by their index in
                                    // DataTable.Rows, turned into the grid's row index after all
                                    // groups are expanded.
                                    dataGridControl.FocusedRowIndex = dataGridControl.GetRowIndexBySourceItemIndex(table.DataTable.Rows.IndexOf(rowArgs.Row));
                                }
                            }
                            catch
                            {
                            }
                        }
                    };
                    table.DataTable.RowChanged += rowChanged;
                };
            }
        };

        dataGridControl.CustomRowFilter += (sender, args) =>
        {
            if (sender is DataGridControl)
            {
                // Each enabled filter overwrites Visible, so the last enabled one decides. For
                // example, if A returns false and then B returns true, the row is shown. With no
                // filter enabled, Visible is left as the grid set it.
                if (DataContext is TableViewModel table && table.IsAutoUpdate)
                {
                    foreach (var filter in table.Filters)
                    {
                        if (filter.IsEnabled)
                        {
                            args.Visible = filter.FuncFilter.Invoke(args.SourceItemIndex);
                        }
                    }
                }
            }
        };

        dataGridControl.RowClick += (sender, args) =>
        {
            if (sender is DataGridControl)
            {
                if (DataContext is TableViewModel table && table.IsAutoUpdate)
                {
                    // Every callback gets the focused column's field name and the clicked row's
                    // value as text. A null value, or a null ToString result, skips that callback.
                    foreach (var cellClick in table.CustomCellClicks)
                    {
                        if (dataGridControl.FocusedColumn != null && dataGridControl.FocusedColumn.FieldName != null)
                        {
                            var value = dataGridControl.GetCellValue(args.RowIndex, dataGridControl.FocusedColumn.FieldName);
                            if (value != null)
                            {
                                string? text = value.ToString();
                                if (text != null)
                                {
                                    cellClick.Func.Invoke(dataGridControl.FocusedColumn.FieldName, text);
                                }
                            }
                        }
                    }
                }
            }
        };

        dataGridControl.KeyUp += (sender, args) =>
        {
            if (sender is DataGridControl)
            {
                // Deleting depends on IsEnabledEdit only, not on IsAutoUpdate. Only a focused item
                // that is a DataRowView is removed, taken straight out of the backing DataTable.
                if (DataContext is TableViewModel table && table.IsEnabledEdit && args.Key == Key.Delete)
                {
                    if (dataGridControl.FocusedItem is DataRowView rowView)
                    {
                        table.DataTable.Rows.Remove(rowView.Row);
                    }
                }
            }
        };
    }
}
