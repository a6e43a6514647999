/*
 * Settings panel for interface appearance that exposes the theme choice and UI scale as Avalonia
 * styled properties, loads them from the "interface" section of a MainConfig, and writes each
 * change back to that section. SetConfig reads stored strings and assigns the properties. The
 * observers registered in the constructor then react to every assignment by applying the theme to
 * the application, passing the scale on and saving text values. Those observers also fire once at
 * subscription, before SetConfig has supplied a section, so every write goes through a
 * null-conditional on config.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using System;
using System.Collections.ObjectModel;

namespace SyvaRa
{
    public partial class SettingsInterfaceView : UserControl
    {
        /// <summary>
        /// Section returned by AddSection in SetConfig; it stays null until then, so the observers
        /// skip saving while it is unset.
        /// </summary>
        private SectionMainConfig config;
        /// <summary>
        /// Last theme name read from or written to the section; it is empty when nothing is stored
        /// or the variant is null.
        /// </summary>
        private string selectedThemeVariantConfig = "";

        public const string nameSection = "interface";
        public const string keySelectTheme = "select_theme";
        public const string keyIsAuto = "is_auto_scale";
        public const string keyScale = "scale";

        public static readonly StyledProperty<TypeThemeVariant> SelectedItemProperty =
        AvaloniaProperty.Register<SettingsInterfaceView, TypeThemeVariant>(
            nameof(SelectedItem), TypeThemeVariant.Default, false, Avalonia.Data.BindingMode.OneWay);

        public TypeThemeVariant SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly StyledProperty<ObservableCollection<TypeThemeVariant>> ThemesProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, ObservableCollection<TypeThemeVariant>>(
        nameof(Themes), default, false, Avalonia.Data.BindingMode.OneWay);

        public ObservableCollection<TypeThemeVariant> Themes
        {
            get => GetValue(ThemesProperty);
            set => SetValue(ThemesProperty, value);
        }

        public static readonly StyledProperty<ThemeVariant> SelectedThemeVariantProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, ThemeVariant>(
        nameof(SelectedThemeVariant), default, false, Avalonia.Data.BindingMode.OneWay);

        public ThemeVariant SelectedThemeVariant
        {
            get => GetValue(SelectedThemeVariantProperty);
            set => SetValue(SelectedThemeVariantProperty, value);
        }

        /// <summary>
        /// The 0.8 default holds only until SetConfig assigns the stored value, or 1 when parsing
        /// fails.
        /// </summary>
        public static readonly StyledProperty<double> ScaleProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, double>(
        nameof(Scale), 0.8, false, Avalonia.Data.BindingMode.OneWay);

        public double Scale
        {
            get => GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        public static readonly StyledProperty<double> MinimumScaleProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, double>(
        nameof(MinimumScale), 0.5, false, Avalonia.Data.BindingMode.OneWay);

        public double MinimumScale
        {
            get => GetValue(MinimumScaleProperty);
            set => SetValue(MinimumScaleProperty, value);
        }
        public static readonly StyledProperty<double> MaximumScaleProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, double>(
        nameof(MaximumScale), 1.5, false, Avalonia.Data.BindingMode.OneWay);

        public double MaximumScale
        {
            get => GetValue(MaximumScaleProperty);
            set => SetValue(MaximumScaleProperty, value);
        }

        public static readonly StyledProperty<bool> IsAutoScaleProperty =
    AvaloniaProperty.Register<SettingsInterfaceView, bool>(
        nameof(IsAutoScale), true, false, Avalonia.Data.BindingMode.OneWay);
        public bool IsAutoScale
        {
            get => GetValue(IsAutoScaleProperty);
            set => SetValue(IsAutoScaleProperty, value);
        }
        public static readonly StyledProperty<double> MaxWindowHeightProperty =
AvaloniaProperty.Register<SettingsInterfaceView, double>(
nameof(MaxWindowHeight), 1100, false, Avalonia.Data.BindingMode.OneWay);
        public double MaxWindowHeight
        {
            get => GetValue(MaxWindowHeightProperty);
            set => SetValue(MaxWindowHeightProperty, value);
        }

        public static readonly StyledProperty<double> MaxWindowWidthProperty =
AvaloniaProperty.Register<SettingsInterfaceView, double>(
nameof(MaxWindowWidth), 2000, false, Avalonia.Data.BindingMode.OneWay);
        public double MaxWindowWidth
        {
            get => GetValue(MaxWindowWidthProperty);
            set => SetValue(MaxWindowWidthProperty, value);
        }



        /// <summary>
        /// Call this after construction: each property assignment here runs the matching
        /// constructor observer, which applies and saves it, and a value equal to the current one
        /// raises no change and is not written back.
        /// </summary>
        public void SetConfig(MainConfig mainConfig)
        {
            config = mainConfig.AddSection(nameSection);

            var isAutoSt = config?.GetValue(keyIsAuto);
           
            // Auto scale is forced off on each load; the first time this flips the default true,
            // the observer stores "0".
            IsAutoScale = false;
            var scaleSt = config?.GetValue(keyScale);
            // Parsing uses the current culture, matching the ToString in the scale observer;
            // missing or unparsable text gives 1.
            Scale = double.TryParse(scaleSt, out double dScale) ? dScale : 1;

            selectedThemeVariantConfig = config?.GetValue(keySelectTheme) ?? "";
            // Only these three exact names are mapped; any other text, including empty, leaves
            // SelectedItem as it was.
            switch(selectedThemeVariantConfig)
            {
                case "Default":
                    SelectedItem = TypeThemeVariant.Default;
                    break;
                case "Light":
                    SelectedItem= TypeThemeVariant.Light;
                    break;
                case "Dark":
                    SelectedItem = TypeThemeVariant.Dark;
                    break;
            }

        }

        public SettingsInterfaceView()
        {
            InitializeComponent();
            Themes = new ObservableCollection<TypeThemeVariant>() {
                TypeThemeVariant.Default,TypeThemeVariant.Light, TypeThemeVariant.Dark
            };

            // Null is skipped, which is what arrives at subscription because the property default
            // is null.
            this.GetObservable(SelectedThemeVariantProperty).Subscribe(value =>
            {

                if (value != null)
                    Application.Current.RequestedThemeVariant = value;
            });

            // Assigning the entry's Value to SelectedThemeVariant runs the observer above, which
            // applies the theme; the variant's name is then saved under the theme key.
            this.GetObservable(SelectedItemProperty).Subscribe(value =>
            {
                SelectedThemeVariant = value.Value;
                selectedThemeVariantConfig = SelectedThemeVariant?.ToString() ?? "";
                config?.SetValue(keySelectTheme, selectedThemeVariantConfig);
            });

          

            // Assigning the rounded value re-enters this observer once: for 1.234 the inner call
            // passes 1.23 to DialogWindow.SetScale and saves "1.23", then the outer call passes
            // 1.234 and saves "1.23" again; the inner assignment changes nothing, so the nesting
            // stops there.
            this.GetObservable(ScaleProperty).Subscribe(value =>
            {
                Scale = Math.Round(value,2);
                DialogWindow.SetScale(value);
                config?.SetValue(keyScale, Scale.ToString());
            });

            // The flag is saved as the text "1" or "0".
            this.GetObservable(IsAutoScaleProperty).Subscribe(value =>
            {
                config?.SetValue(keyIsAuto, (IsAutoScale ? 1 : 0).ToString());
            });

               
        }
    }
}
