/*
 * Holds one filter choice: the value to filter by and its display text.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public class ColumnFilterItem {
        public object FilterValue { get; set; }
        public string DisplayValue { get; set; }
    }
}
