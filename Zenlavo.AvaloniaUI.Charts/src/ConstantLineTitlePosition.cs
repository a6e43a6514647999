/*
 * Four title placements for a constant line: near or far end, above or below it.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum ConstantLineTitlePosition {
    NearAboveLine,
    NearBelowLine,
    FarAboveLine,
    FarBelowLine
}
