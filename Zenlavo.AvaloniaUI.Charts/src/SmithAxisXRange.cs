/*
 * Fixes the Smith X range to zero through positive infinity, whatever the data.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class SmithAxisXRange : PredefinedRange {
		protected override double Min {
			get { return 0; }
		}
		protected override double Max {
			get { return double.PositiveInfinity; }
		}
	}
}
