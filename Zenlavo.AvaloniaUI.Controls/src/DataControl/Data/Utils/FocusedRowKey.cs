/*
 * Holds a focused row's key together with its optional row index.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;

public class FocusedRowKey {
    public object RowKey { get; set; }
    public int? RowIndex { get; set; }
}
