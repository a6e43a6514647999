/*
 * Describes a colored band on a chart between two axis values, with a flag for drawing it behind
 * other content. The two bounds and the flag are field-backed direct properties. Color is a styled
 * property that defaults to dark red.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class Strip : ChartElement
    {
        bool showBehind = true;
        /// <summary>
        /// Both bounds are untyped objects, so they can hold whatever the axis plots. No ordering
        /// between them is enforced here.
        /// </summary>
        object axisValue1;
        object axisValue2;

        public bool ShowBehind { get => showBehind; set => SetAndRaise(ShowBehindProperty, ref showBehind, value); }
        public object AxisValue1 { get => axisValue1; set => SetAndRaise(AxisValue1Property, ref axisValue1, value); }
        public object AxisValue2 { get => axisValue2; set => SetAndRaise(AxisValue2Property, ref axisValue2, value); }
        public Color Color { get => GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

        public static readonly DirectProperty<Strip, bool> ShowBehindProperty =
            AvaloniaProperty.RegisterDirect<Strip, bool>(nameof(ShowBehind),
            o => o.ShowBehind, (o, v) => o.ShowBehind = v, false, BindingMode.OneWay);
        public static readonly DirectProperty<Strip, object> AxisValue1Property =
            AvaloniaProperty.RegisterDirect<Strip, object>(nameof(AxisValue1),
            o => o.AxisValue1, (o, v) => o.AxisValue1 = v, default, BindingMode.OneWay);
        public static readonly DirectProperty<Strip, object> AxisValue2Property =
            AvaloniaProperty.RegisterDirect<Strip, object>(nameof(AxisValue2),
            o => o.AxisValue2, (o, v) => o.AxisValue2 = v, default, BindingMode.OneWay);

        public static readonly StyledProperty<Color> ColorProperty =
            AvaloniaProperty.Register<Strip, Color>(nameof(Color), Colors.DarkRed);
    }
}
