/*
 * Crosshair label for one series that shows a single value member of it, chosen by valueType,
 * through a CrosshairSingleSeriesLabelControl.
 */
using System.Collections.Generic;

using Zenlavo.AvaloniaUI.Charts.Native;

using AvaloniaColor = global::Avalonia.Media.Color;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class CrosshairSingleSeriesLabelItem : CrosshairSeriesLabelItem {
		readonly CrosshairSeriesLabel seriesLabel;
		readonly SeriesDataMemberType valueType;

		public override DrawingAreaElementType Type { get { return DrawingAreaElementType.CrosshairSingleSeriesLabel; } }

		/// <summary>
		/// The position is read from the entry for valueType in the label's Values.
		/// </summary>
		public override CrosshairSeriesLabelPosition Position { get { return seriesLabel.Values[valueType].Position; } }

		/// <summary>
		/// Returns a new one-element array on each call.
		/// </summary>
		public override IReadOnlyList<CrosshairSeriesLabel> SeriesLabels { get { return new[] { seriesLabel }; } }

		public CrosshairSingleSeriesLabelItem(ICrosshairOptions options, CrosshairSeriesLabel seriesLabel, SeriesDataMemberType valueType) : base(options) {
			this.seriesLabel = seriesLabel;
			this.valueType = valueType;
		}

		/// <summary>
		/// Controls of other types are ignored. Existing CrosshairSingleSeriesLabelControlData is
		/// updated in place, and a new data object is created only when the DataContext holds
		/// something else, such as null. The label is then made invisible to hit testing so pointer
		/// input passes through it.
		/// </summary>
		protected override void UpdateControlCore(IDrawingAreaElementControl control) {
			if(control is CrosshairSingleSeriesLabelControl crosshairSingleSeriesLabelControl) {
				if(crosshairSingleSeriesLabelControl.DataContext is CrosshairSingleSeriesLabelControlData data) {
					data.UpdateData(seriesLabel, new[] { valueType }, true, Options);
				} else {
					crosshairSingleSeriesLabelControl.DataContext = new CrosshairSingleSeriesLabelControlData(seriesLabel, new[] { valueType }, true, Options);
				}
				crosshairSingleSeriesLabelControl.IsHitTestVisible = false;
			}
		}

		public override IDrawingAreaElementControl CreateControl() {
			return new CrosshairSingleSeriesLabelControl();
		}
	}
}
