/*
 * Defines one color stop for the range heatmap colorizer: a numeric position (Value) and a Color,
 * both exposed as direct Avalonia properties that raise change notifications. It also keeps a
 * Vector4 copy of the color for blending. That copy is refreshed in OnPropertyChanged whenever
 * ColorProperty changes.
 */
using System.Numerics;
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts {
    public class HeatmapRangeStop : AvaloniaObject {
        public static readonly DirectProperty<HeatmapRangeStop, double> ValueProperty =
            AvaloniaProperty.RegisterDirect<HeatmapRangeStop, double>(nameof(Value), o => o.Value, (o, v) => o.Value = v);
        double dValue;
        public double Value {
            get => dValue;
            set => SetAndRaise(ValueProperty, ref dValue, value);
        }

        public static readonly DirectProperty<HeatmapRangeStop, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<HeatmapRangeStop, Color>(nameof(Color), o => o.Color, (o, v) => o.Color = v);
        Color color = Color.FromUInt32(0);
        public Color Color {
            get => color;
            set => SetAndRaise(ColorProperty, ref color, value);
        }

        /// <summary>
        /// Starts as all zeros, which matches the default color, since that color also has every
        /// component at 0.
        /// </summary>
        internal Vector4 ColorVec { get; set; } = Vector4.Zero;

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            if(change.Property == ColorProperty)
                ColorVec = new(Color.A, Color.R, Color.G, Color.B);
            base.OnPropertyChanged(change);
        }
    }
}
