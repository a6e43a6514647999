/*
 * Visual for a tab row. It adds nothing to the base class, so it gets focus, forwarding of clicks
 * and text input, and empty editor hooks. How it looks comes from its control template.
 */
using Avalonia.Controls;
using Avalonia.Collections;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Interactivity;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Controls.Selection;
using Avalonia.Controls.Templates;
using Avalonia.Threading;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class PropertyGridTabRowControl : PropertyGridRowControlBase
    {
    }
}
