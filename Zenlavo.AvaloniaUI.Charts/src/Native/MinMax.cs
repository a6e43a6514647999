/*
 * Defines a min–max value range with helpers to test, measure, normalize and widen it. The
 * parameterless range starts inverted, with Min at +∞ and Max at −∞, so it is not valid until
 * values are merged into it.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    static class MinMaxExtensions
    {
        const double Tolerance = 1e-15;
        public const double DefaultMin = double.PositiveInfinity;
        public const double DefaultMax = double.NegativeInfinity;

        /// <summary>
        /// Adds delta when that still changes the double, and otherwise scales by factor. Example:
        /// 0 with delta −0.1 gives −0.1, but 1e20 is unchanged by adding −0.1, so it becomes 1e20 ×
        /// 0.9.
        /// </summary>
        static double Increase(double value, double delta, double factor)
        {
            if (value + delta != value)
                return value + delta;
            return value * factor;
        }

        public static bool IsDefault(double value)
        {
            return double.IsInfinity(value);
        }

        public static bool IsValid(this IMinMaxValues values)
        {
            return values.Max > values.Min;
        }

        /// <summary>
        /// Also counts a range as zero when its length is lost next to Max in single precision. For
        /// example, Max 1e8 with length 1 counts as zero, because floats near 1e8 are spaced 8
        /// apart.
        /// </summary>
        public static bool IsZero(this IMinMaxValues values)
        {
            return values.Min == values.Max || ((float)values.Max + (float)values.Length()) == (float)values.Max;
        }

        public static bool Contains(this IMinMaxValues values, double value)
        {
            return values.Min <= value && values.Max >= value;
        }

        public static bool Contains(this IMinMaxValues values, IMinMaxValues target)
        {
            return values.Min <= target.Min && values.Max >= target.Max;
        }

        public static double Length(this IMinMaxValues values)
        {
            return values.Max - values.Min;
        }

        /// <summary>
        /// Maps Min to 0 and Max to 1. A zero-length range divides by zero, which gives an infinite
        /// or NaN result.
        /// </summary>
        public static double NormalizeValue(this IMinMaxValues values, double value)
        {
            return (value - values.Min) / values.Length();
        }

        public static bool IsSame(this double v1, double v2)
        {
            return Math.Abs(v1 - v2) < Tolerance;
        }

        public static MinMaxValues Wide(this IMinMaxValues values, double delta)
        {
            return new MinMaxValues(Increase(values.Min, -delta, 1 - delta), Increase(values.Max, delta, 1 + delta));
        }
    }

    public readonly struct MinMaxValues : IMinMaxValues, IEquatable<IMinMaxValues>
    {
        /// <summary>
        /// Takes the smaller Min and the larger Max, so the result spans both inputs. Merging with
        /// the default inverted range returns the other range's ends unchanged.
        /// </summary>
        public static MinMaxValues Intersect(IMinMaxValues v1, IMinMaxValues v2)
        {
            return new MinMaxValues(Math.Min(v1.Min, v2.Min), Math.Max(v1.Max, v2.Max));
        }

        public static MinMaxValues DefaultRange { get; } = new MinMaxValues(0, 1);

        public double Min { get; }

        public double Max { get; }

        public MinMaxValues() : this(MinMaxExtensions.DefaultMin, MinMaxExtensions.DefaultMax)
        {
        }

        public MinMaxValues(double min, double max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Compares both ends within a tolerance of 1e-15.
        /// </summary>
        public bool Equals(IMinMaxValues other)
        {
            return other != null && MinMaxExtensions.IsSame(other.Max, this.Max) && MinMaxExtensions.IsSame(other.Min, this.Min);
        }
    }
}
