/*
 * Avalonia user control with two styled double properties that callers or styles can set per
 * instance; its layout comes from the paired markup.
 */
using Avalonia;
using Avalonia.Controls;


namespace SOLBELIA.Tabs
{
    public partial class TabNoiseMeterLF : UserControl
    {
        /// <summary>
        /// The default of 65 applies until a local value or a style sets it.
        /// </summary>
        public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<TabNoiseMeterLF, double>(
            "WidthLabel", 65);

        public double WidthLabel
        {
            get => GetValue<double>(WidthLabelProperty);
            set => SetValue<double>(WidthLabelProperty, value);
        }


        public static readonly StyledProperty<double> WidthSetValueProperty = AvaloniaProperty.Register<TabNoiseMeterLF, double>(
            "WidthSetValue", 200);

        public double WidthSetValue
        {
            get => GetValue<double>(WidthSetValueProperty);
            set => SetValue<double>(WidthSetValueProperty, value);
        }


        public TabNoiseMeterLF()
        {
            // Loads the paired markup, so it must run before any control declared there is used.
            InitializeComponent();
        }
    }
}
