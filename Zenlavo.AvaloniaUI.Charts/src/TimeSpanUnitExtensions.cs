/*
 * Gives each TimeSpanUnit its length in milliseconds, which TimeSpanScaleOptions divides and
 * multiplies by when converting values. It also steps a unit down to the next finer one.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts {
    static class TimeSpanUnitExtensions {
        public static double ToRefined(this TimeSpanUnit unit) {
            switch (unit) {
                case TimeSpanUnit.Millisecond:
                    return 1;
                case TimeSpanUnit.Second:
                    return 1000;
                case TimeSpanUnit.Minute:
                    return 1000 * 60;
                case TimeSpanUnit.Hour:
                    return 1000 * 60 * 60;
                case TimeSpanUnit.Day:
                    // 86,400,000 milliseconds, computed as int and still within range.
                    return 1000 * 60 * 60 * 24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Returns the next finer unit. Millisecond has no finer unit and throws, just like an
        /// undefined value, so callers must stop there.
        /// </summary>
        public static TimeSpanUnit Previous(this TimeSpanUnit unit) {
            switch (unit) {
                case TimeSpanUnit.Second:
                    return TimeSpanUnit.Millisecond;
                case TimeSpanUnit.Minute:
                    return TimeSpanUnit.Second;
                case TimeSpanUnit.Hour:
                    return TimeSpanUnit.Minute;
                case TimeSpanUnit.Day:
                    return TimeSpanUnit.Hour;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }
    }
}
