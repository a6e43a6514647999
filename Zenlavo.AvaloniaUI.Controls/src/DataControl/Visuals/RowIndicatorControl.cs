/*
 * A templated control with one styled bool property, ShowDragHandle, which defaults to false and
 * can be set from styles or bindings for the template to read.
 */
using Avalonia;
using Avalonia.Controls.Mixins;
using Avalonia.Styling;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Layout;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class RowIndicatorControl : TemplatedControl
    {
        public static readonly StyledProperty<bool> ShowDragHandleProperty =
            AvaloniaProperty.Register<RowIndicatorControl, bool>(nameof(ShowDragHandle));
        public bool ShowDragHandle {
            get { return GetValue(ShowDragHandleProperty); }
            set { SetValue(ShowDragHandleProperty, value); }
        }
    }
}
