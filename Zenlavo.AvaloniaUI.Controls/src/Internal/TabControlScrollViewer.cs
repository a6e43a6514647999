/*
 * A ScrollViewer subclass whose only member is a parameterless constructor that calls the base
 * constructor, so it adds no behaviour of its own.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Reactive;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Internal
{
    public class TabControlScrollViewer : ScrollViewer
    {
        public TabControlScrollViewer()
            : base()
        {
        }
    }
}
