/*
 * Supplies a DPI scale factor to chart code.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IScaleProvider {
    double DpiScale { get; }
}
