/*
 * Turns values into invariant-culture strings and back for serialization, with extra parsing for a
 * fixed set of Avalonia geometry and layout structs. ConvertToString and TryConvertFromString form
 * a pair, because both use the invariant culture for numbers.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Utilities;
using System;
using System.Globalization;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    internal static class SerializationTypeHelper {
        static readonly Type[] wellKnownTypes = { typeof(PixelPoint), typeof(PixelRect), typeof(GridLength), typeof(Point), typeof(Rect) };

        /// <summary>
        /// Nullable types are unwrapped first, so Point? counts as well-known just like Point.
        /// </summary>
        public static bool IsWellKnownStructureType(Type type) => Array.IndexOf(wellKnownTypes, Nullable.GetUnderlyingType(type) ?? type) != -1;

        public static string ConvertToString(object value) {
            return value switch {
                null => null!,
                decimal d => d.ToString(CultureInfo.InvariantCulture),
                double d => d.ToString(CultureInfo.InvariantCulture),
                GridLength d => d.ToString(),
                _ => value.ToString()!
            };
        }

        public static bool TryConvertFromString(Type type, string from, out object? value) {
            // Null or empty text counts as success with a null value, which matches the null that
            // ConvertToString returns for null.
            if(string.IsNullOrEmpty(from)) {
                value = null;
                return true;
            }
            if(TypeUtilities.TryConvert(type, from, CultureInfo.InvariantCulture, out value)) return true;
            // These branches run only when the generic conversion fails, and each returns true
            // once Parse returns.
            if(type == typeof(Point)) {
                value = Point.Parse(from);
                return true;
            }
            if(type == typeof(GridLength)) {
                value = GridLength.Parse(from);
                return true;
            }
            if(type == typeof(PixelRect)) {
                value = PixelRect.Parse(from);
                return true;
            }
            if(type == typeof(PixelPoint)) {
                value = PixelPoint.Parse(from);
                return true;
            }
            if(type == typeof(Rect)) {
                value = Rect.Parse(from);
                return true;
            }
            return false;
        }
    }
}
