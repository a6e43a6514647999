/*
 * Fixes the Smith Y range to negative through positive infinity, so it is unbounded in both
 * directions.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class SmithAxisYRange : PredefinedRange {
		protected override double Min {
			get { return double.NegativeInfinity; }
		}
		protected override double Max {
			get { return double.PositiveInfinity; }
		}
	}
}
