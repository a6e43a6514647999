/*
 * Time-span units from millisecond up to day, in ascending order of length.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum TimeSpanUnit {
    Millisecond,
    Second,
    Minute,
    Hour,
    Day
}
