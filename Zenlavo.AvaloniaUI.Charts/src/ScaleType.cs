/*
 * Kinds of axis scale: numeric, date-time, time-span or qualitative.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum ScaleType {
    Numeric,
    DateTime,
    TimeSpan,
    Qualitative
}
