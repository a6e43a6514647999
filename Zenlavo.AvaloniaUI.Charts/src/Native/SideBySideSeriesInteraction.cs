using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	/// <summary>
	/// A point interaction that supports the SideBySide interaction type.
	/// </summary>
	public class SideBySideSeriesInteraction : SeriesInteraction {
		///<summary>
		/// Gets single series widths.
		/// </summary>
		public Dictionary<Series, double> Widths { get; } = new Dictionary<Series, double>();
		///<summary>
		/// Gets single series variable offsets.
		/// </summary>
		public Dictionary<Series, double> Offsets { get; } = new Dictionary<Series, double>();
		///<summary>
		/// Gets single series fixed offsets.
		/// </summary>
		public Dictionary<Series, double> FixedOffsets { get; } = new Dictionary<Series, double>();

		double fullWidth;

		public SideBySideSeriesInteraction(CartesianSideBySideBarSeriesView view) : base(view) { }

		protected override DrawingOffset GetCrosshairLabelOffset(Series series) {
			// The label sits at the centre of the series' bar: its variable offset plus half its
			// width, together with its fixed offset.
			return new DrawingOffset(Offsets[series] + 0.5 * Widths[series], FixedOffsets[series]);
		}

		/// <summary>
		/// Overrides the <see cref="SeriesInteraction.UpdateData" /> method.
		/// </summary>
		public override void UpdateData() {
			Widths.Clear();
			Offsets.Clear();
			FixedOffsets.Clear();
			fullWidth = 0;
			double fullFixedSpace = 0;
			for(int i = 0; i < Series.Count; i++) {
				CartesianSideBySideBarSeriesView seriesView = (CartesianSideBySideBarSeriesView) Series[i].ActualView;
				// Each bar gets an equal share of its own view's BarWidth. For example, 3 series
				// with BarWidth 0.6 each get 0.2, so fullWidth is 0.6.
				double width = seriesView.BarWidth / Series.Count;
				fullWidth += width;
				Widths.Add(Series[i], width);
				if(i != Series.Count - 1) {
					// There is a fixed gap only between neighbouring bars, so n bars have n - 1
					// gaps.
					fullFixedSpace += seriesView.BarDistanceFixed;
				}
			}

			// Offsets start at minus half the total, which centres the group on the argument. For
			// example, fullWidth 0.6 gives offsets -0.3, -0.1 and 0.1.
			double offset = -0.5 * fullWidth;
			double fixedOffset = -0.5 * fullFixedSpace;
			for(int i = 0; i < Series.Count; i++) {
				Offsets.Add(Series[i], offset);
				offset += Widths[Series[i]];
				FixedOffsets.Add(Series[i], fixedOffset);
				fixedOffset += ((CartesianSideBySideBarSeriesView) Series[i].ActualView).BarDistanceFixed;
			}
		}

		/// <summary>
		/// Inherits from <see cref="SeriesInteraction.GetMinMaxValues" />.
		/// </summary>
		public override IMinMaxValues GetMinMaxValues(AxisType axisType) {
			var minMax = base.GetMinMaxValues(axisType);
			if(axisType == AxisType.Argument) {
				// The argument range is widened by half the group width on each side so the outer
				// bars are not clipped.
				minMax = new MinMaxValues(minMax.Min - 0.5 * fullWidth, minMax.Max + 0.5 * fullWidth);
			}
			return minMax;
		}
	}
}
