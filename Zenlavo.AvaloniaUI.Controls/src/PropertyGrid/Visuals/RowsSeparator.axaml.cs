/*
 * Templated control with no logic or properties of its own. Whatever it shows comes entirely from
 * its control template and styles.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Controls.Utils;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class RowsSeparator : TemplatedControl
    {
    }
}
