/*
 * Y-axis range that pads like the X range, except that AlwaysShowZeroLevel, on by default, pins a
 * non-negative minimum or a non-positive maximum to zero with no margin.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class AxisYRange : AxisRange {
		public static readonly DirectProperty<AxisYRange, bool> AlwaysShowZeroLevelProperty =
			AvaloniaProperty.RegisterDirect<AxisYRange, bool>(
				nameof(AlwaysShowZeroLevel),
				o => o.AlwaysShowZeroLevel,
				(o, v) => o.AlwaysShowZeroLevel = v
			);

		bool alwaysShowZeroLevel = true;

		protected override double ActualDefaultSideMargin {
			get {
				return DefaultSideMargin;
			}
		}

		public bool AlwaysShowZeroLevel {
			get { return alwaysShowZeroLevel; }
			set { SetAndRaise(AlwaysShowZeroLevelProperty, ref alwaysShowZeroLevel, value); }
		}
		protected internal override IMinMaxValues UpdateBySettings(IMinMaxValues dataRange) {
			// Data 5..25 gives a minimum of 0, data -10..-2 gives a maximum of 0, and data -5..5
			// is padded on both sides.
			double min = AlwaysShowZeroLevel && dataRange.Min >= 0 ? 0 : dataRange.Min - GetMinSideMargin(dataRange);
			double max = AlwaysShowZeroLevel && dataRange.Max <= 0 ? 0 : dataRange.Max + GetMaxSideMargin(dataRange);
			return new MinMaxValues(min, max);
		}
	}
}
