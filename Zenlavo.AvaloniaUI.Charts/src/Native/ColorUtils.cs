/*
 * Extension helpers that derive new colors from a transparency fraction, from HSL lightness and
 * from linear blending.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public static class ColorUtils {
        public static Color WithTransparency(this Color color, double transparency) {
            // Transparency 0 gives alpha 255 and 1 gives 0; 0.25 gives 191.25, truncated to 191.
            return Color.FromArgb((byte)(255 - transparency * 255), color.R, color.G, color.B);
        }
        public static Color Lighter(this Color color, double factor) {
            if(factor < 0 || factor > 1)
                throw new ArgumentException();
            HslColor hslColor = color.ToHsl();
            // If adding would pass 1, the factor is subtracted instead, floored at 0: L 0.8 with
            // factor 0.3 becomes 0.5.
            double lightness = hslColor.L + factor > 1 ? Math.Max(0, hslColor.L - factor) : hslColor.L + factor;
            return HslColor.ToRgb(hslColor.H, hslColor.S, lightness, hslColor.A);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Color MixColors(Vector4 left, Vector4 right, double ratio) {
            // Linear blend where ratio 0 gives left and 1 gives right; X, Y, Z, W become A, R, G,
            // B and are truncated to bytes.
            Vector4 c = left + (right - left) * (float)ratio;
            return Color.FromArgb((byte)c.X, (byte)c.Y, (byte)c.Z, (byte)c.W);
        }
    }
}
