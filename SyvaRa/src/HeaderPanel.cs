using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace SyvaRa;

/// <summary>
/// A titled block: a header line with the text and a collapse button, and the content below it,
/// hidden while IsCollapsed.
/// </summary>
public class HeaderPanel : ContentControl
{
    public static readonly StyledProperty<string> HeaderTextProperty =
        AvaloniaProperty.Register<HeaderPanel, string>(nameof(HeaderText), "");
    public string HeaderText { get => GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }

    public static readonly StyledProperty<bool> IsCollapsedProperty =
        AvaloniaProperty.Register<HeaderPanel, bool>(nameof(IsCollapsed), false, defaultBindingMode: BindingMode.TwoWay);
    public bool IsCollapsed { get => GetValue(IsCollapsedProperty); set => SetValue(IsCollapsedProperty, value); }

    public static readonly StyledProperty<bool> IsVisibleButtonCollapsedProperty =
        AvaloniaProperty.Register<HeaderPanel, bool>(nameof(IsVisibleButtonCollapsed), true);
    public bool IsVisibleButtonCollapsed { get => GetValue(IsVisibleButtonCollapsedProperty); set => SetValue(IsVisibleButtonCollapsedProperty, value); }

    public HeaderPanel()
    {
        Template = new FuncControlTemplate<HeaderPanel>((panel, scope) =>
        {
            var toggle = new ToggleButton
            {
                Content = "▾",
                Padding = new Thickness(4, 0),
                [!ToggleButton.IsVisibleProperty] = panel[!IsVisibleButtonCollapsedProperty],
                [!ToggleButton.IsCheckedProperty] = new Binding(nameof(IsCollapsed)) { Source = panel, Mode = BindingMode.TwoWay },
            };
            DockPanel.SetDock(toggle, Dock.Right);
            var title = new TextBlock
            {
                FontWeight = Avalonia.Media.FontWeight.SemiBold,
                VerticalAlignment = VerticalAlignment.Center,
                [!TextBlock.TextProperty] = panel[!HeaderTextProperty],
            };
            var header = new DockPanel { Margin = new Thickness(2), Children = { toggle, title } };
            header.Bind(IsVisibleProperty, new Binding(nameof(HeaderText)) { Source = panel, Converter = Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty });
            DockPanel.SetDock(header, Dock.Top);
            var presenter = new ContentPresenter
            {
                Name = "PART_ContentPresenter",
                [!ContentPresenter.ContentProperty] = panel[!ContentProperty],
                [!ContentPresenter.ContentTemplateProperty] = panel[!ContentTemplateProperty],
                [!ContentPresenter.IsVisibleProperty] = new Binding(nameof(IsCollapsed)) { Source = panel, Converter = Avalonia.Data.Converters.BoolConverters.Not },
            }.RegisterInNameScope(scope);
            return new DockPanel { Children = { header, presenter } };
        });
    }
}
