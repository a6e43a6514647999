/*
 * ContentControl subclass that adds no members or behaviour.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class PopupMenuHeaderControl : ContentControl { }
