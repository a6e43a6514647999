/*
 * Holds the crosshair state between pointer updates, together with the logic that places and
 * merges its labels. CrosshairViewData is built from axis labels and series labels. It keeps only
 * the nearest series when asked, then turns the series into label items: either one combined item
 * or one item per series value. OverlayDrawingAreaViewData owns the current CrosshairData, and
 * assigning different data restarts a delay that hides series labels until a timer ticks. On
 * Calculate the overlay arranges axis and series labels through the underlying pane and, in Smart
 * mode, merges series labels whose bounds overlap into combined items. The extension class chooses
 * the side of the point on which each series label is placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Layout;

// ReSharper disable once CheckNamespace
namespace Zenlavo.AvaloniaUI.Charts.Native
{
	public static class CrosshairSeriesLabelPositionExtensions
	{
		/// <summary>
		/// The width passed in already includes the indent, and a label at least as wide as the
		/// viewport is centered. Top and Bottom are always centered. The right-hand positions flip
		/// to Left only when the label would cross viewport.Right and there is more room left of x
		/// than right of it. Example: viewport 0..100, x 80, width 30 gives 100 &lt; 110 and 80
		/// &gt; 20, so Left.
		/// </summary>
		public static HorizontalAlignment GetHorizontalAlignment(CrosshairSeriesLabelRelativePosition position, Rect viewport, double x, double width)
		{
			if (viewport.Width <= width)
			{
				return HorizontalAlignment.Center;
			}

			switch (position)
			{
				case CrosshairSeriesLabelRelativePosition.Top:
				case CrosshairSeriesLabelRelativePosition.Bottom:
				    return HorizontalAlignment.Center;
				case CrosshairSeriesLabelRelativePosition.TopRight:
				case CrosshairSeriesLabelRelativePosition.BottomRight:
					if (viewport.Right < x + width &&  x - viewport.Left > viewport.Right - x)
					{
						return HorizontalAlignment.Left;
					}

					return HorizontalAlignment.Right;
				default:
					throw new ArgumentOutOfRangeException(nameof(position), position, null);
			}
		}

		/// <summary>
		/// Mirrors the horizontal rule. Top positions flip to Bottom when the label would rise
		/// above viewport.Top and y is nearer the top than the bottom. Bottom positions flip to Top
		/// when the label would cross viewport.Bottom and there is more room above y. Any other
		/// enum value throws.
		/// </summary>
		public static VerticalAlignment GetVerticalAlignment(CrosshairSeriesLabelRelativePosition position, Rect viewport, double y, double height)
		{
			if (viewport.Height <= height)
			{
				return VerticalAlignment.Center;
			}

			switch (position)
			{
				case CrosshairSeriesLabelRelativePosition.Top:
				case CrosshairSeriesLabelRelativePosition.TopRight:
					if (viewport.Top > y - height && y - viewport.Top < viewport.Bottom - y)
					{
						return VerticalAlignment.Bottom;
					}

					return VerticalAlignment.Top;
				case CrosshairSeriesLabelRelativePosition.Bottom:
				case CrosshairSeriesLabelRelativePosition.BottomRight:
					if (viewport.Bottom < y + height && y - viewport.Top > viewport.Bottom - y)
					{
						return VerticalAlignment.Top;
					}

					return VerticalAlignment.Bottom;
				default:
					throw new ArgumentOutOfRangeException(nameof(position), position, null);
			}
		}

		/// <summary>
		/// Left ends the label indent pixels before x, Right starts it indent pixels after x, and
		/// Center ignores the indent. With x 80, width 30 and indent 4, Left gives 46 and Right
		/// gives 84.
		/// </summary>
		public static double ArrangeHorizontal(HorizontalAlignment alignment, double x, double width, int indent)
		{
			switch (alignment)
			{
				case HorizontalAlignment.Left:
					return x - width - indent;
				case HorizontalAlignment.Center:
					return x - 0.5 * width;
				case HorizontalAlignment.Right:
					return x + indent;
				default:
					throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
			}
		}

		/// <summary>
		/// Top ends the label indent pixels above y, Bottom starts it indent pixels below y, and
		/// Center ignores the indent.
		/// </summary>
		public static double ArrangeVertical(VerticalAlignment alignment, double y, double height, int indent)
		{
			switch (alignment)
			{
				case VerticalAlignment.Top:
					return y - height - indent;
				case VerticalAlignment.Center:
					return y - 0.5 * height;
				case VerticalAlignment.Bottom:
					return y + indent;
				default:
					throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
			}
		}

		/// <summary>
		/// The indent is added to the size only to choose the alignment; the returned rectangle
		/// keeps the label's own size.
		/// </summary>
		public static Rect Arrange(this CrosshairSeriesLabelRelativePosition position, Rect viewport, double x, double y, Size size, int indent)
		{
			HorizontalAlignment horizontalAlignment = GetHorizontalAlignment(position, viewport, x, size.Width + indent);
			VerticalAlignment verticalAlignment = GetVerticalAlignment(position, viewport, y, size.Height + indent);

			double offsetX = ArrangeHorizontal(horizontalAlignment, x, size.Width, indent);
			double offsetY = ArrangeVertical(verticalAlignment, y, size.Height, indent);

			return new Rect(offsetX, offsetY, size.Width, size.Height);
		}
	}

	public class CrosshairViewData
	{
		public Point Position { get; }
		public IReadOnlyList<CrosshairAxisLabelItem> AxesX { get; }
		public IReadOnlyList<CrosshairAxisLabelItem> AxesY { get; }
		public IReadOnlyList<CrosshairSeriesLabel> Series { get; }
		/// <summary>
		/// Settable, so the overlay can replace the items with merged groups in Smart mode.
		/// </summary>
		public IReadOnlyList<CrosshairSeriesLabelItem> SeriesLabelItems { get; set; }

        /// <summary>
        /// Position must be assigned before FilterSeries, which measures distances from it. Series
        /// must be assigned before CreateItems, which reads it.
        /// </summary>
        public CrosshairViewData(IReadOnlyList<CrosshairAxisLabelItem> axesX, IReadOnlyList<CrosshairAxisLabelItem> axesY, IReadOnlyList<CrosshairSeriesLabel> series, Point position, ICrosshairOptions options)
		{
			AxesX = axesX;
			AxesY = axesY;
			Position = position;
			Series = FilterSeries(series, options.SeriesLabelMode);
			SeriesLabelItems = CreateItems(options);
		}
		
		/// <summary>
		/// In ForNearestSeries mode, keeps only the label that owns the value whose screen position
		/// is closest to Position, compared by squared length. On a tie the earlier label wins, and
		/// empty input gives an empty array. Other modes return the list unchanged.
		/// </summary>
		private IReadOnlyList<CrosshairSeriesLabel> FilterSeries(IReadOnlyList<CrosshairSeriesLabel> series, CrosshairSeriesLabelMode mode)
		{
			if (mode == CrosshairSeriesLabelMode.ForNearestSeries)
			{
				double shortestDistance = double.PositiveInfinity;
				CrosshairSeriesLabel nearestLabel = null;

				foreach (CrosshairSeriesLabel label in series)
				{
					foreach (KeyValuePair<SeriesDataMemberType, CrosshairSeriesLabelValue> value in label.Values)
					{
						double distance = GeometricUtils.ToVector(Position, value.Value.ScreenPosition).SquaredLength;
						if (distance < shortestDistance)
						{
							shortestDistance = distance;
							nearestLabel = label;
						}
					}
				}

				return nearestLabel == null ? Array.Empty<CrosshairSeriesLabel>() : new[] { nearestLabel };
			}

			return series;
		}

		/// <summary>
		/// OneForAllSeries yields at most one combined item, and only when both axis lists and the
		/// series list are non-empty. Every other mode yields one single-series item per value of
		/// each series, keyed by member type.
		/// </summary>
		private IReadOnlyList<CrosshairSeriesLabelItem> CreateItems(ICrosshairOptions options)
		{
			List<CrosshairSeriesLabelItem> items = new List<CrosshairSeriesLabelItem>();

			if (options.SeriesLabelMode == CrosshairSeriesLabelMode.OneForAllSeries)
			{
				if (AxesX.Count > 0 && AxesY.Count > 0 && Series.Count > 0)
				{
					items.Add(new CrosshairAllSeriesLabelItem(options, Series, AxesX[0], AxesY[0]));
				}
			}
			else
			{
				foreach (CrosshairSeriesLabel label in Series)
				{
					foreach (KeyValuePair<SeriesDataMemberType, CrosshairSeriesLabelValue> value in label.Values)
					{
						items.Add(new CrosshairSingleSeriesLabelItem(options, label, value.Key));
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Lists match only when they have the same length and each position holds the same axis
		/// instance with equal internal and refined values.
		/// </summary>
		private static bool IsEqualAxes(IReadOnlyList<CrosshairAxisLabelItem> axes1, IReadOnlyList<CrosshairAxisLabelItem> axes2)
		{
			if (axes1.Count == axes2.Count)
			{
				for (int i = 0; i < axes1.Count; i++)
				{
					if (axes1[i].Axis != axes2[i].Axis || axes1[i].InternalValue != axes2[i].InternalValue || axes2[i].RefinedValue != axes1[i].RefinedValue)
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Lists match when they have equal length and each position holds the same series at the
		/// same refined argument; the values are not compared.
		/// </summary>
		private static bool IsEqualSeries(IReadOnlyList<CrosshairSeriesLabel> series1, IReadOnlyList<CrosshairSeriesLabel> series2)
		{
			if (series1.Count == series2.Count)
			{
				for (int i = 0; i < series1.Count; i++)
				{
					if (series1[i].Series != series2[i].Series || series1[i].RefinedArgument != series2[i].RefinedArgument)
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Two nulls count as the same and one null does not; otherwise the X axes, Y axes and
		/// series lists must all match.
		/// </summary>
		public static bool IsSame(CrosshairViewData viewData1, CrosshairViewData viewData2)
		{
			if (viewData1 == null ^ viewData2 == null)
			{
				return false;
			}

			if (viewData1 == null || viewData2 == null)
			{
				return true;
			}

			return IsEqualAxes(viewData1.AxesX, viewData2.AxesX) && IsEqualAxes(viewData1.AxesY, viewData2.AxesY) && IsEqualSeries(viewData1.Series, viewData2.Series);
		}
	}

	public sealed class OverlayDrawingAreaViewData : DrawingAreaViewData
	{
		private readonly PaneDrawingAreaViewData viewData;
		/// <summary>
		/// The tick handler marks the delay as elapsed, stops the timer so it fires once, and asks
		/// the underlying pane to draw.
		/// </summary>
		private readonly Avalonia.Threading.DispatcherTimer seriesLabelTimer = new Avalonia.Threading.DispatcherTimer();
		private bool isDelayEllapsed;
		private CrosshairViewData crosshairData;

		/// <summary>
		/// A delay of zero or less shows series labels at once.
		/// </summary>
		private bool ShowSeriesLabels => isDelayEllapsed || Options.SeriesLabelShowDelay <= 0;
		/// <summary>
		/// Null when the pane does not implement ICrosshairSupportViewData; ArrangeElements and
		/// Render then skip the crosshair.
		/// </summary>
		private ICrosshairSupportViewData CrosshairViewData => viewData as ICrosshairSupportViewData;
		private ICrosshairOptions Options => ChartController.CrosshairOptions;

		public CrosshairViewData CrosshairData
		{
			get => crosshairData;

			set
			{
				// Assigning data that IsSame reports as equal keeps the current delay state, so
				// series labels already shown stay visible. Different data hides them and starts
				// the timer with SeriesLabelShowDelay milliseconds.
				if (Options.SeriesLabelShowDelay > 0 && !Native.CrosshairViewData.IsSame(crosshairData, value))
				{
					isDelayEllapsed = false;
					seriesLabelTimer.Interval = TimeSpan.FromMilliseconds(Options.SeriesLabelShowDelay);
					seriesLabelTimer.Start();
				}

				crosshairData = value;
			}
		}

        public ZoomRectViewData? ZoomRectData { get; set; } = null;

        public override bool IsInteractive => false;

		public OverlayDrawingAreaViewData(ChartController chartController, PaneDrawingAreaViewData viewData, IScaleProvider scaleProvider) : base(chartController, scaleProvider)
		{
			this.viewData = viewData;

			seriesLabelTimer.Tick += (_, _) =>
			{
				isDelayEllapsed = true;
				seriesLabelTimer.Stop();
				viewData.RequestDrawing();
			};
		}

		/// <summary>
		/// Series labels get their individual bounds before Smart grouping, because grouping tests
		/// those bounds for overlap.
		/// </summary>
		private void ArrangeElements()
		{
			if (CrosshairViewData == null)
			{
				return;
			}

			if (CrosshairData != null && Options.ShowCrosshair)
			{
				if (Options.ShowArgumentLabel)
				{
					foreach (CrosshairAxisLabelItem label in CrosshairData.AxesX)
					{
						CrosshairViewData.ArrangeCrosshairLabels(label);
					}
				}
				if (Options.ShowValueLabel)
				{
					foreach (CrosshairAxisLabelItem label in CrosshairData.AxesY)
					{
						CrosshairViewData.ArrangeCrosshairLabels(label);
					}
				}

				if (ShowSeriesLabels)
				{
					foreach (CrosshairSeriesLabelItem label in CrosshairData.SeriesLabelItems)
					{
						CrosshairViewData.ArrangeCrosshairSeriesLabels(label, Options.SeriesLabelIndent);
					}

					if (Options.SeriesLabelMode == CrosshairSeriesLabelMode.Smart)
					{
						IReadOnlyList<CrosshairSeriesLabelItem> groupedLabels = GroupLabels(CrosshairData.SeriesLabelItems);
						if (groupedLabels != null)
						{
							// The merged items replace the originals on the shared CrosshairData,
							// and drawing is requested again for them.
							CrosshairData.SeriesLabelItems = groupedLabels;
							RequestDrawing();
						}
					}
				}
			}
		}

		/// <summary>
		/// Clusters labels in one greedy pass by bounds overlap. An item joins the first existing
		/// group with any member it intersects. Otherwise it gathers every later item it intersects
		/// into a new group and adds itself last. Indexes step back after each removal so no item
		/// is skipped. The result is null when nothing overlapped; otherwise merged items come
		/// first, then the untouched ones. Example: A overlaps B and C overlaps only B, giving
		/// group {B, A}, which C then joins.
		/// </summary>
		private IReadOnlyList<CrosshairSeriesLabelItem> GroupLabels(IReadOnlyList<CrosshairSeriesLabelItem> seriesLabelItems)
		{
			List<CrosshairSeriesLabelItem> items = seriesLabelItems.ToList();
			List<List<CrosshairSeriesLabelItem>> groups = new List<List<CrosshairSeriesLabelItem>>();

			for (int i = 0; i < items.Count; i++)
			{
				List<CrosshairSeriesLabelItem> group = FindGroup(items[i], groups);

				if (group != null)
				{
					group.Add(items[i]);
					items.RemoveAt(i);
					i--;
					continue;
				}

				List<CrosshairSeriesLabelItem> foundGroup = new List<CrosshairSeriesLabelItem>();

				for (int j = i + 1; j < items.Count; j++)
				{
					if (items[i].Bounds.Intersects(items[j].Bounds))
					{
						foundGroup.Add(items[j]);
						items.RemoveAt(j);
						j--;
					}
				}

				if (foundGroup.Count > 0)
				{
					foundGroup.Add(items[i]);
					items.RemoveAt(i);
					i--;
					groups.Add(foundGroup);
				}
			}

			if (groups.Count > 0)
			{
				List<CrosshairSeriesLabelItem> labelItems = new List<CrosshairSeriesLabelItem>();

				foreach (List<CrosshairSeriesLabelItem> group in groups)
				{
					labelItems.Add(ToCrosshairSeriesLabelItem(group));
				}

				foreach (CrosshairSeriesLabelItem labelItem in items)
				{
					labelItems.Add(labelItem);
				}

				return labelItems;
			}

			return null;

			List<CrosshairSeriesLabelItem> FindGroup(CrosshairSeriesLabelItem labelItem, List<List<CrosshairSeriesLabelItem>> groupList)
			{
				foreach (List<CrosshairSeriesLabelItem> group2 in groupList)
				{
					foreach (CrosshairSeriesLabelItem item in group2)
					{
						if (labelItem.Bounds.Intersects(item.Bounds))
						{
							return group2;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Flattens the group's series labels and sorts them by series index or by lowest
		/// non-argument value; any other sort mode keeps the group order. Labels of the same series
		/// are then merged into one clone carrying all their member types, in order of first
		/// appearance. The combined item takes the position of the member with the largest
		/// Bounds.Bottom.
		/// </summary>
		private CrosshairSeriesLabelItem ToCrosshairSeriesLabelItem(List<CrosshairSeriesLabelItem> group)
		{
			List<CrosshairSeriesLabel> allLabels = new List<CrosshairSeriesLabel>();

			foreach (CrosshairSeriesLabelItem groupItem in group)
			{
				allLabels.AddRange(groupItem.SeriesLabels);
			}

			switch (Options.SeriesLabelItemSortMode)
			{
				case CrosshairSeriesLabelItemSortMode.BySeries:
					allLabels.Sort(new SeriesByOrderComparer());
					break;
				case CrosshairSeriesLabelItemSortMode.ByValue:
					allLabels.Sort(new SeriesByValueComparer());
					break;
			}

			IEnumerable<IGrouping<Series, CrosshairSeriesLabel>> grouping = allLabels.GroupBy(label => label.Series);
			List<CrosshairSeriesLabel> newGroup = new List<CrosshairSeriesLabel>();
			
			foreach (IGrouping<Series, CrosshairSeriesLabel> value in grouping)
			{
				List<SeriesDataMemberType> memberTypes = new List<SeriesDataMemberType>();

				foreach (CrosshairSeriesLabel label in value)
				{
					memberTypes.AddRange(label.Values.Keys);
				}
				newGroup.Add(value.First().Clone(memberTypes));
			}

			CrosshairSeriesLabelItem last = group.MaxBy(item => item.Bounds.Bottom);
			return new CrosshairAllSeriesLabelItem(Options, newGroup, last.Position);
		}

		private class SeriesByOrderComparer : IComparer<CrosshairSeriesLabel>
		{
			/// <summary>
			/// A null on either side compares as equal.
			/// </summary>
			public int Compare(CrosshairSeriesLabel x, CrosshairSeriesLabel y)
			{
				if (x != null && y != null)
				{
                    return x.SeriesIndex.CompareTo(y.SeriesIndex);
				}

				return 0;
			}
		}

		private class SeriesByValueComparer : IComparer<CrosshairSeriesLabel>
		{
			/// <summary>
			/// Smallest refined value among the label's members other than Argument.
			/// </summary>
			private static double GetMinValue(CrosshairSeriesLabel label)
			{
				return label.Values.Where(pair => pair.Key != SeriesDataMemberType.Argument).MinBy(pair => pair.Value.RefinedValue).Value.RefinedValue;
			}

			public int Compare(CrosshairSeriesLabel x, CrosshairSeriesLabel y)
			{
				if (x != null && y != null)
				{
					return GetMinValue(x).CompareTo(GetMinValue(y));
				}

				return 0;
			}
		}

        public override AxisLayout GetAxis(Point position) => null;

        /// <summary>
        /// The crosshair and the zoom rectangle are drawn independently, and the zoom rectangle is
        /// delegated to the underlying pane.
        /// </summary>
        public override void Render(IChartRenderer renderer)
		{
			if (CrosshairViewData != null && CrosshairData != null && Options.ShowCrosshair)
			{
                CrosshairViewData.RenderCrosshair(renderer, Options, CrosshairData);
			}

			if (ZoomRectData is not null)
			{
				viewData.RenderZoomRect(renderer, ZoomRectData.Value);
			}
		}

		/// <summary>
		/// Arranges the labels on each layout pass and always returns true, whatever the size.
		/// </summary>
		public override bool Calculate(Size size)
		{
			ArrangeElements();
			DrawingArea.InvalidateVisual();
			return true;
		}

		public override bool UpdateItems()
		{
			return false;
		}

		/// <summary>
		/// Yields the same label sets that ArrangeElements arranges, under the same option checks,
		/// but without checking that the pane supports crosshairs.
		/// </summary>
		public override IEnumerable<IDrawingAreaElement> GetElements()
		{
			if (CrosshairData != null && Options.ShowCrosshair)
			{
				if (Options.ShowArgumentLabel)
				{
					foreach (CrosshairAxisLabelItem label in CrosshairData.AxesX)
					{
						yield return label;
					}
				}
				if (Options.ShowValueLabel)
				{
					foreach (CrosshairAxisLabelItem label in CrosshairData.AxesY)
					{
						yield return label;
					}
				}

				if (ShowSeriesLabels)
				{
					foreach (CrosshairSeriesLabelItem label in CrosshairData.SeriesLabelItems)
					{
						yield return label;
					}
				}
			}
		}
	}

    /// <summary>
    /// Two screen corners of a zoom selection and its axis, passed to the pane's RenderZoomRect.
    /// </summary>
    public struct ZoomRectViewData
	{
		public Point P1 { get; }
		public Point P2 { get; }
		public Axis Axis { get; }

		public ZoomRectViewData(Point p1, Point p2, Axis axis)
		{
			P1 = p1;
			P2 = p2;
			Axis = axis;
		}
	}
}
