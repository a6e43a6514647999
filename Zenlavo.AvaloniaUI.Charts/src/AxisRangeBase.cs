/*
 * Abstract contract through which the chart reads an axis range: four object-typed bounds for the
 * whole and visible ranges, three behaviour flags, and UpdateBySettings, which turns a data range
 * into the axis range.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public abstract class AxisRangeBase : ChartElementBase {
		protected internal abstract object ActualWholeMin { get; set; }
		protected internal abstract object ActualWholeMax { get; set; }
		protected internal abstract object ActualVisualMin { get; set; }
		protected internal abstract object ActualVisualMax { get; set; }

		protected internal abstract bool ActualAutoCorrectWholeRange { get; }
		protected internal abstract bool ActualSynchronizeVisualRange { get; }
		protected internal abstract bool ActualStickToEnd { get; }

		protected internal abstract IMinMaxValues UpdateBySettings(IMinMaxValues dataRange);
	}
}
