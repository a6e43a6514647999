/*
 * Row control used when the row has a RowTemplate. It adds nothing, so only its type sets it
 * apart.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.VisualTree;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class PropertyGridTemplateRowControl : PropertyGridRowControl
    {
    }
}
