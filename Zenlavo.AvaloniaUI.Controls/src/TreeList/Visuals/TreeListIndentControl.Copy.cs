/*
 * Renders a row's indentation in the hierarchy cell and exposes that row as a styled property, so
 * its template can bind to the row.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals
{
    public class TreeListIndentControl : TemplatedControl
    {
        /// <summary>
        /// Null until the owning cell assigns its row.
        /// </summary>
        public static readonly StyledProperty<TreeListRowControl> RowControlProperty =
            AvaloniaProperty.Register<TreeListIndentControl, TreeListRowControl>(nameof(RowControl), defaultValue: null);

        public TreeListRowControl RowControl
        {
            get => GetValue<TreeListRowControl>(RowControlProperty);
            set => SetValue<TreeListRowControl>(RowControlProperty, value);
        }
    }
}
