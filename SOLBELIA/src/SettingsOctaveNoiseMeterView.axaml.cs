/*
 * Code-behind for a settings view. The constructor loads its XAML layout, and two styled double
 * properties, WidthLabel and WidthSetValue, let a parent set widths through styles or bindings
 * like any Avalonia styled property.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Editors;
using SolriTra.Utility;
using Temp = ParnasData;

namespace SOLBELIA 
{
    public partial class SettingsOctaveNoiseMeterView : UserControl
    {
        /// <summary>
        /// Registered on this owner type, so every instance reads 65 until a local value, style or
        /// binding replaces it. WidthSetValue works the same way with 200.
        /// </summary>
        public static readonly StyledProperty<double> WidthLabelProperty =
         AvaloniaProperty.Register<SettingsOctaveNoiseMeterView, double>(
             nameof(WidthLabel), defaultValue: 65);

        public double WidthLabel
        {
            get => GetValue(WidthLabelProperty);
            set => SetValue(WidthLabelProperty, value);
        }

        public static readonly StyledProperty<double> WidthSetValueProperty =
        AvaloniaProperty.Register<SettingsOctaveNoiseMeterView, double>(
            nameof(WidthSetValue), defaultValue: 200);

        public double WidthSetValue
        {
            get => GetValue(WidthSetValueProperty);
            set => SetValue(WidthSetValueProperty, value);
        }


        public SettingsOctaveNoiseMeterView()
        {
            this.InitializeComponent();
        }
    }
}
