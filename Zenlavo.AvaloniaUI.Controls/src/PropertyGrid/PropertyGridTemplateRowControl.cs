/*
 * Row control chosen when a row has a RowTemplate. It keeps every behavior of
 * PropertyGridRowControl.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridTemplateRowControl : PropertyGridRowControl {
    }
}
