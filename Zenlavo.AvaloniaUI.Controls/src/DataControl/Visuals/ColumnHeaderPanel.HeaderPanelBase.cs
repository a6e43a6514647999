/*
 * Column header panel; the separator drawn at the edge of each fixed column area is built from
 * FixedSeparatorTemplate.
 */
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class ColumnHeaderPanel : ColumnHeaderPanelBase<ColumnHeaderControl>
    {
        public static readonly StyledProperty<DataTemplate> FixedSeparatorTemplateProperty =
            AvaloniaProperty.Register<ColumnHeaderPanel, DataTemplate>(nameof(FixedSeparatorTemplate));
        public DataTemplate FixedSeparatorTemplate
        {
            get { return GetValue<DataTemplate>(FixedSeparatorTemplateProperty); }
            set { SetValue(FixedSeparatorTemplateProperty, value); }
        }

        /// <summary>
        /// The base panel calls this when a fixed area gets a width above zero, and adds the result
        /// to Children; with no template set it returns null.
        /// </summary>
        protected override Control CreateSeparator()
        {
            return FixedSeparatorTemplate?.Build(null);
        }
    }
}
