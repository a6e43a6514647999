using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using SyvaRa.Editors;
using System.Collections.ObjectModel;
using System.Globalization;

namespace SyvaRa;

/// <summary>
/// Editable list of frequencies (Hz): a new value is typed in the unit chosen by SelectedIndexUnit
/// (unit choice shown when ShowUnits) and added in order; the selected one can be removed, or all.
/// </summary>
public class FrequencyList : UserControl
{
    public static readonly StyledProperty<ObservableCollection<double>> ListFrequenciesProperty =
        AvaloniaProperty.Register<FrequencyList, ObservableCollection<double>>(nameof(ListFrequencies), new ObservableCollection<double>(),
            defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    public ObservableCollection<double> ListFrequencies { get => GetValue(ListFrequenciesProperty); set => SetValue(ListFrequenciesProperty, value); }

    public static readonly StyledProperty<bool> ShowUnitsProperty =
        AvaloniaProperty.Register<FrequencyList, bool>(nameof(ShowUnits), true);
    public bool ShowUnits { get => GetValue(ShowUnitsProperty); set => SetValue(ShowUnitsProperty, value); }

    public static readonly StyledProperty<int> SelectedIndexUnitProperty =
        AvaloniaProperty.Register<FrequencyList, int>(nameof(SelectedIndexUnit), 0);
    public int SelectedIndexUnit { get => GetValue(SelectedIndexUnitProperty); set => SetValue(SelectedIndexUnitProperty, value); }

    private readonly ListBox listBox = new ListBox();
    private readonly SpinFrequencyEditor newValue = new SpinFrequencyEditor { Value = 1000 };

    public FrequencyList()
    {
        var units = new ComboBox { ItemsSource = SpinFrequencyEditor.Units, Margin = new Thickness(4, 0, 0, 0) };
        units.Bind(Avalonia.Controls.Primitives.SelectingItemsControl.SelectedIndexProperty, this.GetObservable(SelectedIndexUnitProperty));
        units.SelectionChanged += (s, e) => { if (units.SelectedIndex >= 0) SelectedIndexUnit = units.SelectedIndex; };
        units.Bind(IsVisibleProperty, this.GetObservable(ShowUnitsProperty));
        newValue.Bind(SpinFrequencyEditor.SelectedIndexUnitProperty, this.GetObservable(SelectedIndexUnitProperty));

        var add = new Button { Content = "Добавить", Margin = new Thickness(4, 0, 0, 0) };
        add.Click += (s, e) => Add(newValue.Value);
        var remove = new Button { Content = "Удалить", Margin = new Thickness(4, 0, 0, 0) };
        remove.Click += (s, e) => { if (listBox.SelectedItem is double f) ListFrequencies.Remove(f); };
        var clear = new Button { Content = "Очистить", Margin = new Thickness(4, 0, 0, 0) };
        clear.Click += (s, e) => ListFrequencies.Clear();

        var line = new DockPanel { Margin = new Thickness(0, 0, 0, 4) };
        foreach (var control in new Control[] { clear, remove, add, units })
        {
            DockPanel.SetDock(control, Dock.Right);
            line.Children.Add(control);
        }
        line.Children.Add(newValue);
        DockPanel.SetDock(line, Dock.Top);

        listBox.ItemTemplate = new Avalonia.Controls.Templates.FuncDataTemplate<double>((f, _) =>
            new TextBlock { Text = FormatFrequency(f) });
        listBox.Bind(ItemsControl.ItemsSourceProperty, this.GetObservable(ListFrequenciesProperty));
        Content = new DockPanel { Children = { line, listBox } };
    }

    private string FormatFrequency(double frequency)
    {
        int unit = Math.Clamp(SelectedIndexUnit, 0, SpinFrequencyEditor.Units.Length - 1);
        return $"{(frequency / Math.Pow(1000, unit)).ToString(CultureInfo.CurrentCulture)} {SpinFrequencyEditor.Units[unit]}";
    }

    /// <summary>
    /// A frequency already in the list is not added twice; the list stays in ascending order.
    /// </summary>
    private void Add(double frequency)
    {
        if (ListFrequencies.Contains(frequency)) return;
        int index = 0;
        while (index < ListFrequencies.Count && ListFrequencies[index] < frequency) index++;
        ListFrequencies.Insert(index, frequency);
    }
}
