/*
 * Templated control with one styled property, SearchText, which its template and outside bindings
 * can read and set. It has no other logic.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public class SearchControl : TemplatedControl
    {
        /// <summary>
        /// Registered with no default, so SearchText starts as null.
        /// </summary>
        public static readonly StyledProperty<string> SearchTextProperty =
            AvaloniaProperty.Register<SearchControl, string>(nameof(SearchText));

        public string SearchText
        {
            get { return GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }
    }
}
