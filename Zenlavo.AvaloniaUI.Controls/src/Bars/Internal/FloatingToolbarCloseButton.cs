/*
 * Close-part button type; the floating toolbar client closes its window on click.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class FloatingToolbarCloseButton : Button { }
