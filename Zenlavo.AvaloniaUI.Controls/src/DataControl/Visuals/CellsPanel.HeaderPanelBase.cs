/*
 * Panel of per-column cells for a row; the separator drawn at the edge of each fixed column area
 * is built from FixedSeparatorTemplate.
 */
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class CellsPanel : ColumnHeaderPanelBase<CellControl>
    {
        public static readonly StyledProperty<DataTemplate> FixedSeparatorTemplateProperty = 
            AvaloniaProperty.Register<CellsPanel, DataTemplate>(nameof(FixedSeparatorTemplate));
        public DataTemplate FixedSeparatorTemplate
        {
            get { return GetValue<DataTemplate>(FixedSeparatorTemplateProperty); }
            set { SetValue(FixedSeparatorTemplateProperty, value); }
        }

        /// <summary>
        /// Builds a new separator from the template with no data; returns null when no template is
        /// set.
        /// </summary>
        protected override Control CreateSeparator()
        {
            return FixedSeparatorTemplate?.Build(null);
        }
    }
}
