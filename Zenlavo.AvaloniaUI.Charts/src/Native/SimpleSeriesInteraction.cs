/*
 * Series interaction whose UpdateData does nothing, so adding or removing series triggers no
 * recalculation.
 */
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	class SimpleSeriesInteraction : SeriesInteraction {
		public SimpleSeriesInteraction(SeriesViewBase view) : base(view) { }

		public override void UpdateData() {
		}
	}
}
