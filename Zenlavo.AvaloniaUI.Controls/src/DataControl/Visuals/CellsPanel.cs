/*
 * Specializes ColumnPanelBase for CellControl items and answers its CreateSeparator request with a
 * control built from the FixedSeparatorTemplate styled property.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
	public class CellsPanel : ColumnPanelBase<CellControl>
	{
		public static readonly StyledProperty<DataTemplate> FixedSeparatorTemplateProperty =
			AvaloniaProperty.Register<CellsPanel, DataTemplate>(nameof(FixedSeparatorTemplate));

		public DataTemplate FixedSeparatorTemplate {
			get { return GetValue(FixedSeparatorTemplateProperty); }
			set { SetValue(FixedSeparatorTemplateProperty, value); }
		}
		protected override Control CreateSeparator() {
			// Build receives null as data; with no template set, null is returned.
			return FixedSeparatorTemplate?.Build(null);
		}
	}
}
