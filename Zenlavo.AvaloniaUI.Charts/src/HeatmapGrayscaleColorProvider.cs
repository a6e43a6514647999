/*
 * Turns a heatmap cell value into a color. A finite value becomes an opaque gray whose level
 * follows the value's normalized position in the range. Any other value becomes fully transparent.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public sealed class HeatmapGrayscaleColorProvider : AvaloniaObject, IHeatmapColorProvider {
        public Color GetColor(double value, IMinMaxValues range) {
            if(double.IsFinite(value)) {
                var color = (byte)(255 * range.NormalizeValue(value));
                return Color.FromRgb(color, color, color);
            }
            return Color.FromArgb(0, 0, 0, 0);
        }
    }
}
