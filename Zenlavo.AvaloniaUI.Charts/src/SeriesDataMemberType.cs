/*
 * Series data member kinds with fixed integer codes from 0 through 7.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum SeriesDataMemberType {
    Argument = 0,
    Value = 1,
    Value1 = 2,
    Value2 = 3,
    Low = 4,
    High = 5,
    Open = 6,
    Close = 7
}
