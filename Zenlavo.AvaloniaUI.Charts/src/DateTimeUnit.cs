/*
 * Calendar units from millisecond up to year, declared in ascending order of length.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum DateTimeUnit {
    Millisecond,
    Second,
    Minute,
    Hour,
    Day,
    Week,
    Month,
    Quarter,
    Year
}
