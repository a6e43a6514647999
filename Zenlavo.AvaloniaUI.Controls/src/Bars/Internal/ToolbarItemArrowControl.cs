/*
 * TemplatedControl subclass with no added members; its look comes wholly from its template.
 */
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class ToolbarItemArrowControl : TemplatedControl { }
