/*
 * A column panel of footer cells whose fixed-column separators are built from the
 * FixedSeparatorTemplate styled property, which styles or bindings can set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class FooterPanel : ColumnPanelBase<FooterCellControl>
    {
        public DataTemplate FixedSeparatorTemplate {
            get => GetValue(FixedSeparatorTemplateProperty);
            set => SetValue(FixedSeparatorTemplateProperty, value);
        }
        public static readonly StyledProperty<DataTemplate>
            FixedSeparatorTemplateProperty =
            AvaloniaProperty.Register<FooterPanel, DataTemplate>(nameof(FixedSeparatorTemplate));

        protected override Control CreateSeparator() {
            // With no template set, the null-conditional returns null instead of a separator
            // control.
            return FixedSeparatorTemplate?.Build(null);
        }
    }
}
