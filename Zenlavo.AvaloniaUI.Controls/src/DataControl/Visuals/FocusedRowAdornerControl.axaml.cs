/*
 * Empty templated controls that FocusedElementAdornerPanel places over the focused row and cell.
 */
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class FocusedRowAdornerControl : TemplatedControl {
    }
    public class FocusedCellAdornerControl : TemplatedControl {
    }
}
