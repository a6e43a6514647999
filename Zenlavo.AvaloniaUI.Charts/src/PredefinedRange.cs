/*
 * Base for ranges fixed by the subclass Min and Max. Every bound getter returns those constants,
 * setters discard assignments, and UpdateBySettings ignores the data range.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public abstract class PredefinedRange : AxisRangeBase {
		protected abstract double Min { get; }
		protected abstract double Max { get; }

		protected internal override object ActualWholeMin {
			get { return Min; }
			// Discards writes, so a predefined bound cannot be moved.
			set { }
		}
		protected internal override object ActualWholeMax {
			get { return Max; }
			set { }
		}
		protected internal override object ActualVisualMin {
			get { return Min; }
			set { }
		}
		protected internal override object ActualVisualMax {
			get { return Max; }
			set { }
		}

		/// <summary>
		/// Flags are constant: auto-correct and stick-to-end are on, and synchronization is off.
		/// </summary>
		protected internal override bool ActualAutoCorrectWholeRange {
			get { return true; }
		}
		protected internal override bool ActualSynchronizeVisualRange {
			get { return false; }
		}
		protected internal override bool ActualStickToEnd {
			get { return true; }
		}

		protected internal override IMinMaxValues UpdateBySettings(IMinMaxValues dataRange) {
			return new MinMaxValues(Min, Max);
		}
	}
}
