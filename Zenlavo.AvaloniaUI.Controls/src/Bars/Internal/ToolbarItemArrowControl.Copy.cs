/*
 * Templated control with no members; its appearance comes only from its template.
 */
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemArrowControl : TemplatedControl {
    }
}
