/*
 * Fixes the polar X range to 0 through 360, whatever the data.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class PolarAxisXRange : PredefinedRange {
		protected override double Min {
			get { return 0; }
		}
		protected override double Max {
			get { return 360; }
		}
	}
}
