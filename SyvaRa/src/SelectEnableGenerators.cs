using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using System.Collections.ObjectModel;

namespace SyvaRa;

/// <summary>
/// Dialog panel asking which generators a run may switch on: one check box per GeneratorInfo,
/// bound to its IsSelected and available only while the generator IsEnabled.
/// </summary>
public class SelectEnableGenerators : UserControl
{
    public static readonly StyledProperty<ObservableCollection<GeneratorInfo>> GeneratorsInfoProperty =
        AvaloniaProperty.Register<SelectEnableGenerators, ObservableCollection<GeneratorInfo>>(nameof(GeneratorsInfo), new ObservableCollection<GeneratorInfo>());
    public ObservableCollection<GeneratorInfo> GeneratorsInfo { get => GetValue(GeneratorsInfoProperty); set => SetValue(GeneratorsInfoProperty, value); }

    public SelectEnableGenerators()
    {
        var list = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<GeneratorInfo>((info, _) => new CheckBox
            {
                Margin = new Thickness(0, 2),
                [!ContentProperty] = new Binding(nameof(GeneratorInfo.Name)),
                [!CheckBox.IsCheckedProperty] = new Binding(nameof(GeneratorInfo.IsSelected)) { Mode = BindingMode.TwoWay },
                [!IsEnabledProperty] = new Binding(nameof(GeneratorInfo.IsEnabled)),
            }),
            [!ItemsControl.ItemsSourceProperty] = this[!GeneratorsInfoProperty],
        };
        Content = new StackPanel
        {
            Children =
            {
                new TextBlock { Text = "Включать генераторы при измерении:", Margin = new Thickness(0, 0, 0, 6) },
                list,
            }
        };
    }
}
