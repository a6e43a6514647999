/*
 * Carries one row and one column name to a display-text handler, which may set DisplayText; it
 * stays null unless a handler assigns it.
 */
#nullable enable
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class ColumnDisplayTextEventArgs : EventArgs {
    public object? DataRow { get; init; }
    public string Column { get; init; }
    public string? DisplayText { get; set; }

    public ColumnDisplayTextEventArgs(object? dataRow, string column) {
        DataRow = dataRow;
        Column = column;
    }
}
