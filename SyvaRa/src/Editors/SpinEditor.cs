using Avalonia;
using Avalonia.Controls;

namespace SyvaRa.Editors
{
    /// <summary>
    /// The numeric editor of these programs: Zenlavo.AvaloniaUI.Controls' SpinEditor drawn with its theme.
    /// </summary>
    public class SpinEditor : Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor
    {
        protected override Type StyleKeyOverride => typeof(Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor);
    }

    /// <summary>
    /// Spin editor of a frequency kept in Hz: it shows and steps the value in the unit chosen by
    /// SelectedIndexUnit (0 Гц, 1 кГц, 2 МГц, 3 ГГц).
    /// </summary>
    public class SpinFrequencyEditor : UserControl
    {
        public static readonly string[] Units = { "Гц", "кГц", "МГц", "ГГц" };

        public static readonly StyledProperty<double> ValueProperty =
            AvaloniaProperty.Register<SpinFrequencyEditor, double>(nameof(Value), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
        public double Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public static readonly StyledProperty<double> MinimumProperty =
            AvaloniaProperty.Register<SpinFrequencyEditor, double>(nameof(Minimum), 0);
        public double Minimum { get => GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }

        public static readonly StyledProperty<double> MaximumProperty =
            AvaloniaProperty.Register<SpinFrequencyEditor, double>(nameof(Maximum), 1e12);
        public double Maximum { get => GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }

        public static readonly StyledProperty<int> SelectedIndexUnitProperty =
            AvaloniaProperty.Register<SpinFrequencyEditor, int>(nameof(SelectedIndexUnit), 0);
        public int SelectedIndexUnit { get => GetValue(SelectedIndexUnitProperty); set => SetValue(SelectedIndexUnitProperty, value); }

        private readonly SpinEditor spin = new SpinEditor();
        private bool updating;

        private double Factor => Math.Pow(1000, Math.Clamp(SelectedIndexUnit, 0, Units.Length - 1));

        public SpinFrequencyEditor()
        {
            Content = spin;
            spin.PropertyChanged += (s, e) =>
            {
                if (e.Property == Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor.ValueProperty && !updating && spin.Value is decimal v)
                {
                    updating = true;
                    Value = (double)v * Factor;
                    updating = false;
                }
            };
            UpdateSpin();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ValueProperty || change.Property == MinimumProperty ||
                change.Property == MaximumProperty || change.Property == SelectedIndexUnitProperty)
                UpdateSpin();
        }

        private void UpdateSpin()
        {
            if (updating) return;
            updating = true;
            double factor = Factor;
            spin.Suffix = Units[Math.Clamp(SelectedIndexUnit, 0, Units.Length - 1)];
            spin.Minimum = ToDecimal(Minimum / factor);
            spin.Maximum = ToDecimal(Maximum / factor);
            spin.Value = ToDecimal(Value / factor);
            updating = false;
        }

        private static decimal ToDecimal(double value)
        {
            if (double.IsNaN(value)) return 0;
            if (value >= (double)decimal.MaxValue) return decimal.MaxValue;
            if (value <= (double)decimal.MinValue) return decimal.MinValue;
            return (decimal)value;
        }
    }
}
