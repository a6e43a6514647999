/*
 * Provides the shared crosshair and viewport logic for circular chart panes, while subclasses
 * supply the geometry through the abstract Mapping and the two gridline renderers.
 * CalculateCrosshair converts a pointer position into refined coordinates through Mapping. It
 * builds at most one label per axis and collects crosshair data from each series interaction whose
 * group uses the same axis pair. RenderCrosshair then draws series highlights and the argument and
 * value lines from that result. ArrangeCrosshairSeriesLabels places each series label next to its
 * mapped point, or gives it invisible bounds when the point falls outside the mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

// ReSharper disable once CheckNamespace
namespace Zenlavo.AvaloniaUI.Charts.Native
{
	public abstract class CircleDrawingAreaViewData : PaneDrawingAreaViewData, ICrosshairSupportViewData
	{
		public abstract IDrawingAreaMapping Mapping { get; }

		protected CircleDrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider) : base(chartController, scaleProvider)
		{
		}

		/// <summary>
		/// Shrinks the full area by the outer axis's label and tickmark space. The widest label
		/// plus ElementsOffset comes off the left and the right, the tallest label plus
		/// ElementsOffset comes off the top and the bottom, and MaxTickmarksLength comes off all
		/// four sides. Example: a 200x200 size, labels at most 30 wide and 12 high, offset 4 and
		/// tickmarks 5 give left 39 and top 21, so the result is Rect(39, 21, 122, 158).
		/// </summary>
		protected Rect CalculateViewport(AxisLayout outerLayout, Size size)
		{
			double leftOffset = 0;
			double topOffset = 0;

			if (outerLayout.Axis.ShowLabels)
			{
				double maxLabelWidth = 0;
				double maxLabelHeight = 0;
				
				foreach (LabelItem item in outerLayout.Labels.Keys)
				{
					// Labels without a control add nothing, so with no controls only
					// ElementsOffset and the tickmark length are reserved.
					if (item.Control != null)
					{
						maxLabelWidth = Math.Max(maxLabelWidth, item.Control.DesiredSize.Width);
						maxLabelHeight = Math.Max(maxLabelHeight, item.Control.DesiredSize.Height);
					}
				}

				leftOffset += maxLabelWidth + outerLayout.Axis.ElementsOffset;
				topOffset += maxLabelHeight + outerLayout.Axis.ElementsOffset;
			}

			leftOffset += outerLayout.Axis.MaxTickmarksLength;
			topOffset += outerLayout.Axis.MaxTickmarksLength;

			return new Rect(size).Deflate(new Thickness(leftOffset, topOffset));
		}

		/// <summary>
		/// Leaves the label's bounds unchanged when Mapping or the label's control is null.
		/// </summary>
		public void ArrangeCrosshairSeriesLabels(CrosshairSeriesLabelItem label, int indent)
		{
			if (Mapping != null && label.Control != null)
			{
				// The argument is shifted by the label's scale offset before it is mapped to the
				// screen.
				Point position = Mapping.RefinedToScreen(label.Position.RefinedArgument + label.Position.Offset.ScaleOffset, label.Position.RefinedValue, true);
				Size size = label.Control.DesiredSize;

				if (Mapping.Contains(position))
				{
					label.Bounds = label.Position.RelativePosition.Arrange(Viewport, position.X, position.Y, size, indent);
				}
				else
				{
					// Points the mapping does not contain take LayoutUtils.GetInvisibleBounds
					// instead of being arranged against the viewport.
					label.Bounds = LayoutUtils.GetInvisibleBounds(size);
				}
			}
		}

        protected abstract void RenderAxisXGridlines(IChartRenderer renderer, List<double> values, double thickness, Color color);
        protected abstract void RenderAxisYGridlines(IChartRenderer renderer, List<double> values, double thickness, Color color);

        public void RenderCrosshair(IChartRenderer renderer, ICrosshairOptions options, CrosshairViewData data)
		{
			// Nothing is drawn until a valid Mapping exists.
			if (Mapping == null || !Mapping.IsValid)
			{
				return;
			}

			foreach (CrosshairSeriesLabel series in data.Series)
			{
				// The renderer gets this pane's mapping before each series highlight.
				renderer.Mapping = Mapping;

				List<double> xValues = new List<double>();
				List<IList<double>> yValues = new List<IList<double>>();

				// Only the first value's argument becomes the single x, while each value adds its
				// own y list. A series with two values therefore yields one x and two y entries.
				foreach (CrosshairSeriesLabelValue value in series.Values.Values)
				{
					if (xValues.Count == 0)
					{
						xValues.Add(value.Position.RefinedArgument);
					}
					yValues.Add(new List<double> { value.Position.RefinedValue });
				}

				RenderData renderData = new RenderData(xValues, yValues, new List<(int, int)> { (0, 0) }, true);
				ChartController.GetSeriesInteraction(series.Series).RenderHighlight(renderer, series.Series, renderData);
			}

			if (options.ShowArgumentLine)
			{
				// Single() requires exactly one argument label, and CalculateCrosshair produces
				// one only when the axis has a scale type map.
				CrosshairAxisLabelItem axis = data.AxesX.Single();
				RenderAxisXGridlines(renderer, new List<double> { axis.RefinedValue }, options.ArgumentLineThickness, options.ArgumentColor);
			}
			if (options.ShowValueLine)
			{
				CrosshairAxisLabelItem axis = data.AxesY.Single();
				// The value line is converted from refined to internal units, while the argument
				// line passes its refined value directly.
				double value = axis.Axis.ActualScaleOptions.RefinedToInternal(axis.RefinedValue, false);
				RenderAxisYGridlines(renderer, new List<double> { value }, options.ValueLineThickness, options.ValueColor);
			}
		}

		/// <summary>
		/// Half the label's extent along the direction angleRad: half the width at angle 0 and half
		/// the height at pi/2. For example, a 40x20 label at pi/4 gives 0.707*20 + 0.707*10, about
		/// 21.2.
		/// </summary>
		protected static double CalculateHorizontalLabelOffset(double angleRad, Size size)
		{
			return Math.Abs(Math.Cos(angleRad)) * size.Width * 0.5 + Math.Abs(Math.Sin(angleRad)) * size.Height * 0.5;
		}

		public abstract void ArrangeCrosshairLabels(CrosshairAxisLabelItem label);

		/// <summary>
		/// Moves point2 along the direction of GeometricUtils.ToVector(point1, point2) by the
		/// distance between the two points plus offset.
		/// </summary>
		protected static Point OffsetRadial(Point point1, Point point2, double offset)
		{
			Vector vector = GeometricUtils.ToVector(point1, point2);
			double length = vector.Length;
			Vector relative = vector.Normalize();

			return point2 + relative * (length + offset);
		}

		public void UpdateCrosshair(bool show, Point? position = null)
		{
			ChartController.UpdateCrosshair(this, show, position);
		}

		public CrosshairViewData CalculateCrosshair(ICrosshairOptions options, Point position)
		{
			// Returns null for positions outside the mapping, so callers get no crosshair there.
			if (Mapping == null || !Mapping.Contains(position))
			{
				return null;
			}

			Point refinedPosition = Mapping.ScreenToRefined(position, true);
			// Single() requires exactly one X axis and exactly one Y axis in the controller.
			Axis axisX = AxesController.AxesX.Single().Value;
			Axis axisY = AxesController.AxesY.Single().Value;

			List<CrosshairAxisLabelItem> xLabels = CreateAxisData(axisX, refinedPosition.X);
			List<CrosshairAxisLabelItem> yLabels = CreateAxisData(axisY, refinedPosition.Y);
			List<CrosshairSeriesLabel> seriesLabels = new List<CrosshairSeriesLabel>();

			foreach (SeriesInteraction seriesInteraction in ChartController.GetSeriesInteractions())
			{
				SeriesGroup group = seriesInteraction.Group;

				// Only series grouped on both of these axes contribute. Each of them receives the
				// first label of each axis list, so both axes must have produced a label.
				if (group != null && group.Key.AxisXKey == axisX.ActualKey && group.Key.AxisYKey == axisY.ActualKey)
				{
					seriesLabels.AddRange(seriesInteraction.GetCrosshairData(xLabels[0], yLabels[0], Mapping, options.MaxPickDistance));
				}
			}

			return new CrosshairViewData(xLabels, yLabels, seriesLabels, position, options);

			List<CrosshairAxisLabelItem> CreateAxisData(Axis axis, double refinedValue)
			{
				List<CrosshairAxisLabelItem> labels = new List<CrosshairAxisLabelItem>();

				// An axis without a scale type map yields an empty list.
				if (axis.Data.ScaleTypeMap != null)
				{
					double internalValue = axis.ActualScaleOptions.RefinedToInternal(refinedValue, false);
					string text = axis.Data.GetCrosshairText(refinedValue);
					Color textColor = axis.AxisType == AxisType.Argument ? options.ArgumentTextColor : options.ValueTextColor;
					Color labelColor = axis.AxisType == AxisType.Argument ? options.ArgumentColor : options.ValueColor;
					
					labels.Add(new CrosshairAxisLabelItem(axis, internalValue, refinedValue, text, textColor, labelColor));
				}

				return labels;
			}
		}

		public override bool InViewport(Point position)
		{
			// False while no mapping exists.
			return Mapping?.Contains(position) ?? false;
		}
	}
}
