/*
 * Records the focused row by key, with an optional row index.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    public class FocusedRowKey {
        public object RowKey { get; set; }
        public int? RowIndex { get; set; }
    }
}
