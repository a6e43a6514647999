/*
 * Describes a straight marker line drawn across a chart at one axis value. It carries the line's
 * color and thickness and a title whose placement and indent can be configured. ShowBehind, Title
 * and AxisValue are field-backed direct properties, while the appearance settings are styled
 * properties that themes and styles can supply. ConstantLineTitlePositionExtensions turns the
 * title position values into angles, rectangles and flags.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class ConstantLine : ChartElement
    {
        bool showBehind = true;
        string title = string.Empty;
        /// <summary>
        /// Held as an object so it can carry whatever data type the axis plots. No conversion or
        /// check happens here.
        /// </summary>
        object axisValue;

        public bool ShowBehind { get => showBehind; set => SetAndRaise(ShowBehindProperty, ref showBehind, value); }
        public string Title { get => title; set => SetAndRaise(TitleProperty, ref title, value); }
        public object AxisValue { get => axisValue; set => SetAndRaise(AxisValueProperty, ref axisValue, value); }

        /// <summary>
        /// Line appearance defaults to dark red and a thickness of 1.
        /// </summary>
        public Color Color { get => GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public int Thickness { get => GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
        public bool ShowTitle { get => GetValue(ShowTitleProperty); set => SetValue(ShowTitleProperty, value); }
        /// <summary>
        /// The title is shown by default at NearAboveLine, with an indent of 8 on every side.
        /// </summary>
        public ConstantLineTitlePosition TitlePosition { get => GetValue(TitlePositionProperty); set => SetValue(TitlePositionProperty, value); }
        public Thickness TitleIndent { get => GetValue(TitleIndentProperty); set => SetValue(TitleIndentProperty, value); }

        public static readonly DirectProperty<ConstantLine, string> TitleProperty =
            AvaloniaProperty.RegisterDirect<ConstantLine, string>(nameof(Title),
            o => o.Title, (o, v) => o.Title = v, default, BindingMode.OneWay);
        public static readonly DirectProperty<ConstantLine, object> AxisValueProperty =
            AvaloniaProperty.RegisterDirect<ConstantLine, object>(nameof(AxisValue),
            o => o.AxisValue, (o, v) => o.AxisValue = v, default, BindingMode.OneWay);
        public static readonly DirectProperty<ConstantLine, bool> ShowBehindProperty =
            AvaloniaProperty.RegisterDirect<ConstantLine, bool>(nameof(ShowBehind),
            o => o.ShowBehind, (o, v) => o.ShowBehind = v, false, BindingMode.OneWay);

        public static readonly StyledProperty<Color> ColorProperty =
            AvaloniaProperty.Register<ConstantLine, Color>(nameof(Color), Colors.DarkRed);
        public static readonly StyledProperty<int> ThicknessProperty =
            AvaloniaProperty.Register<ConstantLine, int>(nameof(Thickness), 1);
        public static readonly StyledProperty<bool> ShowTitleProperty =
            AvaloniaProperty.Register<ConstantLine, bool>(nameof(ShowTitle), true);
        public static readonly StyledProperty<ConstantLineTitlePosition> TitlePositionProperty =
            AvaloniaProperty.Register<ConstantLine, ConstantLineTitlePosition>(nameof(TitlePosition), ConstantLineTitlePosition.NearAboveLine);
        public static readonly StyledProperty<Thickness> TitleIndentProperty =
            AvaloniaProperty.Register<ConstantLine, Thickness>(nameof(TitleIndent), new Thickness(8));
    }
}
