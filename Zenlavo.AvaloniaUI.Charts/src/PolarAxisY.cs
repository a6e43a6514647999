/*
 * Defines the value axis of a polar chart as a linear axis with fixed behaviour: it is never
 * reversed, has an empty key, uses a constant grid factor and treats no property as a key
 * property. The base LinearAxis reads Range, ScaleOptions and MaxZoomFactor through the Actual*
 * and UserScaleOptions overrides.
 */
using Avalonia;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts;
using Zenlavo.AvaloniaUI.Charts.Native;
using System;

namespace Zenlavo.AvaloniaUI.Charts {
	public class PolarAxisY : LinearAxis {
		/// <summary>
		/// Zoom limit used until MaxZoomFactor is set.
		/// </summary>
		const double DefaultMaxZoomFactor = 10000;

		public static readonly DirectProperty<PolarAxisY, NumericScaleOptions> ScaleOptionsProperty =
			AvaloniaProperty.RegisterDirect<PolarAxisY, NumericScaleOptions>(
				nameof(ScaleOptions),
				o => o.ScaleOptions,
				(o, v) => o.ScaleOptions = v
			);
		public static readonly DirectProperty<PolarAxisY, double> MaxZoomFactorProperty =
			AvaloniaProperty.RegisterDirect<PolarAxisY, double>(
				nameof(MaxZoomFactor),
				o => o.MaxZoomFactor,
				(o, v) => o.MaxZoomFactor = v
			);
		public static readonly DirectProperty<PolarAxisY, AxisYRange> RangeProperty =
			AvaloniaProperty.RegisterDirect<PolarAxisY, AxisYRange>(
				nameof(Range),
				o => o.Range,
				(o, v) => o.Range = v
			);

		protected internal override bool ActualReverse {
			get {
				return false;
			}
		}
		protected override ScaleOptions UserScaleOptions { get { return ScaleOptions; } }
		protected internal override double ActualMaxZoomFactor { get { return MaxZoomFactor; } }
		protected internal override string ActualKey {
			get { return string.Empty; }
		}
		protected internal override AxisType AxisType {
			get { return AxisType.Value; }
		}
		protected internal override AxisRangeBase ActualRange {
			// Falls back to a default AxisYRange that is created on first use and then reused by
			// this axis, so clearing Range returns to that same instance.
			get { return Range ?? defaultRange.Value; }
		}

		AxisYRange range;
		double maxZoomFactor = DefaultMaxZoomFactor;
		NumericScaleOptions scaleOptions;
		readonly Lazy<AxisYRange> defaultRange = new Lazy<AxisYRange>(() => new AxisYRange());

		/// <summary>
		/// Marked as the content property, so a range written as the axis's child element in markup
		/// is assigned here.
		/// </summary>
		[Content]
		public AxisYRange Range {
			get { return range; }
			set { SetAndRaise(RangeProperty, ref range, value); }
		}

		public double MaxZoomFactor {
			get { return maxZoomFactor; }
			set { SetAndRaise(MaxZoomFactorProperty, ref maxZoomFactor, value); }
		}
		public NumericScaleOptions ScaleOptions {
			get { return scaleOptions; }
			set { SetAndRaise(ScaleOptionsProperty, ref scaleOptions, value); }
		}

		/// <summary>
		/// Builds an X-style mapping over the data's refined and internal visual ranges and passes
		/// false instead of the rotated argument, so rotation never affects this axis.
		/// </summary>
		internal override AxisMapping CreateMapping(Rect viewport, bool rotated) {
			AxisXMapping mapping = new AxisXMapping(Data.RefinedVisualRange, Data.InternalVisualRange, 
				ActualScaleOptions, viewport, false);
			return mapping;
		}
		protected internal override double GetGridFactor(ChartElementPosition position) {
			return 150;
		}
		protected internal override bool IsKeyProperty(AvaloniaProperty property) {
			return false;
		}
	}
}
