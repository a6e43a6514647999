/*
 * Specializes ColumnPanelBase for ColumnHeaderControl items, handing it separators built from
 * FixedSeparatorTemplate.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
	public class ColumnHeaderPanel : ColumnPanelBase<ColumnHeaderControl>
	{
		public static readonly StyledProperty<DataTemplate> FixedSeparatorTemplateProperty =
			AvaloniaProperty.Register<ColumnHeaderPanel, DataTemplate>(nameof(FixedSeparatorTemplate));

		public DataTemplate FixedSeparatorTemplate {
			get { return GetValue(FixedSeparatorTemplateProperty); }
			set { SetValue(FixedSeparatorTemplateProperty, value); }
		}
		protected override Control CreateSeparator() {
			// The template is built with null data; when FixedSeparatorTemplate is unset the
			// method returns null rather than a control.
			return FixedSeparatorTemplate?.Build(null);
		}
	}
}
