/*
 * A templated control for the indent area of a tree-list cell. It holds its row as a styled
 * property so the template can bind to the row's data.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals {
    using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
    using Zenlavo.AvaloniaUI.Controls.TreeList;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Media;

    public class TreeListIndentControl : TemplatedControl {
        /// <summary>
        /// The owning cell assigns this each time it shows the indent layout.
        /// </summary>
        public static readonly StyledProperty<TreeListRowControl> RowControlProperty =
            AvaloniaProperty.Register<TreeListIndentControl, TreeListRowControl>(nameof(RowControl));

        public TreeListRowControl RowControl {
            get { return GetValue(RowControlProperty); }
            set { SetValue(RowControlProperty, value); }
        }
    }
}
