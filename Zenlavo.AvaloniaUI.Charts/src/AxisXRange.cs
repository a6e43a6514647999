/*
 * Pads the data range on both sides by the configured margins; with the defaults and a Length() of
 * 100, data 0..100 becomes -5..105.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class AxisXRange : AxisRange {
		protected override double ActualDefaultSideMargin {
			get {
				return DefaultSideMargin;
			}
		}
		protected internal override IMinMaxValues UpdateBySettings(IMinMaxValues dataRange) {
			return new MinMaxValues(dataRange.Min - GetMinSideMargin(dataRange), dataRange.Max + GetMaxSideMargin(dataRange));
		}
	}
}
