/*
 * Converts DateTime values to and from doubles that count steps of a DateTimeUnit times an integer
 * factor from DateTime.MinValue. It also gives each unit a nominal length in milliseconds, steps a
 * unit down to the next finer one, and formats a DateTime as a label for a unit. NativeToInternal
 * and InternalToNative convert in opposite directions. Week conversion, the millisecond pattern
 * and every Format call read the current culture each time, so their results follow culture
 * changes.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Zenlavo.AvaloniaUI.Charts {
    static class DateTimeUnitExtensions {
        /// <summary>
        /// Whole milliseconds from tick 0 to DateTime.MaxValue, minus one. The tick count is
        /// divided as a long and then widened to double. GetMilliseconds uses it as its upper cap.
        /// </summary>
        public static double MaxMilliseconds => DateTime.MaxValue.Ticks / TimeSpan.TicksPerMillisecond - 1;

        /// <summary>
        /// Read from the current culture on every access, not cached.
        /// </summary>
        public static DayOfWeek FirstDayOfWeek => CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

        /// <summary>
        /// Gives the date's position within the culture's week, from 0 to 6. For example, with
        /// Monday (1) as the first day, a Sunday (0) gives 0 - 1 = -1, and adding 7 makes it 6.
        /// </summary>
        private static int GetActualDayOfWeek(DateTime dateTime) {
            int dayOfWeek = (int)dateTime.DayOfWeek - (int)FirstDayOfWeek;
            if (dayOfWeek >= 0)
                return dayOfWeek;

            return dayOfWeek + 7;
        }

        /// <summary>
        /// Counts months elapsed since January of year 1, ignoring day and time. January of year 1
        /// gives 12 + 1 - 13 = 0, and March 2020 gives 24240 + 3 - 13 = 24230.
        /// </summary>
        private static double TotalFloorMonths(DateTime dateTime) {
            return dateTime.Year * 12 + dateTime.Month - 13;
        }

        /// <summary>
        /// Integer division of ticks drops the sub-millisecond part before the cap is applied.
        /// </summary>
        private static double GetMilliseconds(TimeSpan value) {
            return Math.Min(MaxMilliseconds, (double)(value.Ticks / TimeSpan.TicksPerMillisecond));
        }

        /// <summary>
        /// Takes the culture's long time pattern and appends ".ffff" after its seconds specifier,
        /// so labels show fractions of a second. For example, "HH:mm:ss" becomes "HH:mm:ss.ffff".
        /// ":ss" is tried before ":s", so a two-digit seconds field stays whole. A pattern without
        /// a colon before the seconds comes back unchanged. The pattern is rebuilt on each call.
        /// </summary>
        static string CreateMillisecondsPattern() {
            string longTimePattern = DateTimeFormatInfo.CurrentInfo.LongTimePattern;
            return Regex.Replace(longTimePattern, "(:ss|:s)", "$1.ffff");
        }

        /// <summary>
        /// Measures the span from DateTime.MinValue in the unit and divides it by factor. For
        /// example, in Day with factor 2, a value 10 days after MinValue gives 5. Month and Quarter
        /// count whole months, so the day and time inside a month are dropped, and Year uses Year -
        /// 1, so year 1 maps to 0. An undefined enum value throws.
        /// </summary>
        public static double NativeToInternal(this DateTimeUnit unit, int factor, DateTime value) {
            switch (unit) {
                case DateTimeUnit.Millisecond:
                    return GetMilliseconds(value - DateTime.MinValue) / factor;
                case DateTimeUnit.Second:
                    return (value - DateTime.MinValue).TotalSeconds / factor;
                case DateTimeUnit.Minute:
                    return (value - DateTime.MinValue).TotalMinutes / factor;
                case DateTimeUnit.Hour:
                    return (value - DateTime.MinValue).TotalHours / factor;
                case DateTimeUnit.Day:
                    return (value - DateTime.MinValue).TotalDays / factor;
                case DateTimeUnit.Week:
                    // Adds MinValue's position in the culture's week, so whole-number results fall
                    // on the culture's first day of the week. For example, with an offset of 2, a
                    // date 5 days after MinValue gives (5 + 2) / 7 = 1.
                    return ((value - DateTime.MinValue).TotalDays + GetActualDayOfWeek(DateTime.MinValue)) / (7 * factor);
                case DateTimeUnit.Month:
                    return TotalFloorMonths(value) / factor;
                case DateTimeUnit.Quarter:
                    // The division is floating-point, so month index 24230 with factor 1 gives
                    // about 8076.67.
                    return TotalFloorMonths(value) / (3 * factor);
                case DateTimeUnit.Year:
                    return (double)(value.Year - 1) / factor;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Adds value times factor units to DateTime.MinValue. AddMonths and AddYears take
        /// integers, so Month, Quarter and Year truncate value first: a Month value of 5.9 with
        /// factor 2 adds 10 months. DateTime's Add methods throw when the result falls outside the
        /// DateTime range.
        /// </summary>
        public static DateTime InternalToNative(this DateTimeUnit unit, int factor, double value) {
            switch (unit) {
                case DateTimeUnit.Millisecond:
                    return DateTime.MinValue.AddMilliseconds(value * factor);
                case DateTimeUnit.Second:
                    return DateTime.MinValue.AddSeconds(value * factor);
                case DateTimeUnit.Minute:
                    return DateTime.MinValue.AddMinutes(value * factor);
                case DateTimeUnit.Hour:
                    return DateTime.MinValue.AddHours(value * factor);
                case DateTimeUnit.Day:
                    return DateTime.MinValue.AddDays(value * factor);
                case DateTimeUnit.Week:
                    return DateTime.MinValue.AddDays(value * factor * 7);
                case DateTimeUnit.Month:
                    return DateTime.MinValue.AddMonths((int)value * factor);
                case DateTimeUnit.Quarter:
                    return DateTime.MinValue.AddMonths((int)value * factor * 3);
                case DateTimeUnit.Year:
                    return DateTime.MinValue.AddYears((int)value * factor);
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Nominal unit lengths in milliseconds, used to compare units. A month is 30.4375 days
        /// (365.25 / 12), a quarter is three such months, and a year is 365.25 days. The Second
        /// through Week products are computed as int and fit: a week is 604,800,000.
        /// </summary>
        public static double Size(this DateTimeUnit unit) {
            switch (unit) {
                case DateTimeUnit.Millisecond:
                    return 1;
                case DateTimeUnit.Second:
                    return 1 * 1000;
                case DateTimeUnit.Minute:
                    return 1 * 60 * 1000;
                case DateTimeUnit.Hour:
                    return 1 * 60 * 60 * 1000;
                case DateTimeUnit.Day:
                    return 1d * 24 * 60 * 60 * 1000;
                case DateTimeUnit.Week:
                    return 7 * 24 * 60 * 60 * 1000;
                case DateTimeUnit.Month:
                    return 30.4375d * 24 * 60 * 60 * 1000;
                case DateTimeUnit.Quarter:
                    return 3 * 30.4375d * 24 * 60 * 60 * 1000;
                case DateTimeUnit.Year:
                    return 365.25d * 24 * 60 * 60 * 1000;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Returns the next finer unit, for example Month to Week and Week to Day. Millisecond has
        /// no finer unit and throws like an undefined value, so callers must stop at Millisecond.
        /// </summary>
        public static DateTimeUnit Previous(this DateTimeUnit unit) {
            switch (unit) {
                case DateTimeUnit.Second:
                    return DateTimeUnit.Millisecond;
                case DateTimeUnit.Minute:
                    return DateTimeUnit.Second;
                case DateTimeUnit.Hour:
                    return DateTimeUnit.Minute;
                case DateTimeUnit.Day:
                    return DateTimeUnit.Hour;
                case DateTimeUnit.Week:
                    return DateTimeUnit.Day;
                case DateTimeUnit.Month:
                    return DateTimeUnit.Week;
                case DateTimeUnit.Quarter:
                    return DateTimeUnit.Month;
                case DateTimeUnit.Year:
                    return DateTimeUnit.Quarter;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Uses the current culture in every case. Second uses the long time format and Minute and
        /// Hour the short one; Day and Week use the short date; Month and Quarter show the month
        /// name and year; Year shows only the year.
        /// </summary>
        public static string Format(this DateTimeUnit unit, DateTime value) {
            switch (unit) {
                case DateTimeUnit.Millisecond:
                    return value.ToString(CreateMillisecondsPattern());
                case DateTimeUnit.Second:
                    return value.ToString("T");
                case DateTimeUnit.Minute:
                    return value.ToString("t");
                case DateTimeUnit.Hour:
                    return value.ToString("t");
                case DateTimeUnit.Day:
                    return value.ToString("d");
                case DateTimeUnit.Week:
                    return value.ToString("d");
                case DateTimeUnit.Month:
                    return value.ToString("MMMM yyyy");
                case DateTimeUnit.Quarter:
                    return value.ToString("MMMM yyyy");
                case DateTimeUnit.Year:
                    return value.ToString("yyyy");
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }
    }
}
