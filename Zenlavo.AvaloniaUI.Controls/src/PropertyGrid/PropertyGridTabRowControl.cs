/*
 * Row control for tab rows, with no behavior beyond the base row.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridTabRowControl : PropertyGridRowControlBase {
    }
}
