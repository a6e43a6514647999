using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	/// <summary>
	/// Represents common methods and properties for series interactions.
	/// </summary>
	public abstract class SeriesInteraction {
		private readonly SeriesViewPainter painter;

		/// <summary>
		/// Gets a view assigned to this series interaction.
		/// </summary>
		public SeriesViewBase View { get; }
		/// <summary>
		/// Gets or sets the series group to which the series this interaction belongs is assigned.
		/// </summary>
		public SeriesGroup Group { get; set; }
		/// <summary>
		/// Gets series that provide data that this interaction represents.
		/// </summary>
		public List<Series> Series { get; } = new List<Series>();
		/// <summary>
		/// Gets series, with its preprocessed data.
		/// </summary>
		public Dictionary<Series, SeriesData> SeriesData { get; } = new Dictionary<Series, SeriesData>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesInteraction" /> class.
		/// </summary>
		/// <param name="view">A view assigned to interactions.</param>
		protected SeriesInteraction(SeriesViewBase view) {
			View = view;
			painter = view.CreatePainter();
		}

		/// <summary>
		/// Called when series are changed.
		/// </summary>
		public abstract void UpdateData();

		/// <summary>
		/// Gets whether this series interaction contains no series.
		/// </summary>
		public bool IsEmpty {
			get {
				return SeriesData.Count == 0;
			}
		}

		/// <summary>
		/// Removes invalid indices from intervals
		/// </summary>
		/// <param name="intervals"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		public static List<(int Start, int End)> LimitIntervals(IList<(int Start, int End)> intervals, int start, int end) {
			List<(int Start, int End)> limitedIntervals = new List<(int Start, int End)>();
			foreach((int Start, int End) interval in intervals) {
				// An interval fully inside [start, end] is kept, one covering the whole range is
				// cut to it, and one crossing either edge is clipped on that side; intervals
				// wholly outside are dropped. For example, (2, 9) limited to (4, 6) gives (4, 6).
				if(start <= interval.Start && interval.End <= end)
					limitedIntervals.Add(interval);
				else if(interval.Start <= start && end <= interval.End)
					limitedIntervals.Add((start, end));
				else if(interval.Start <= start && start <= interval.End)
					limitedIntervals.Add((start, interval.End));
				else if(interval.Start <= end && end <= interval.End)
					limitedIntervals.Add((interval.Start, end));
			}
			return limitedIntervals;
		}

		/// <summary>
		/// Initializes the specified rendering data with specified settings.
		/// </summary>
		/// <param name="renderer">The renderer which will use this interaction to draw.</param>
		public void Render(IChartRenderer renderer) {
			painter.Render(renderer, this);
		}
		/// <summary>
		/// Initializes the specified rendering data with specified settings.
		/// </summary>
		/// <param name="renderer">The renderer which will use this interaction to draw.</param>
		/// <param name="series">A series for which highlight should be drawn.</param>
		/// <param name="renderData">Rendering data defining the highlight shape.</param>
		public void RenderHighlight(IChartRenderer renderer, Series series, RenderData renderData) {
			painter.RenderHighlight(renderer, this, series, renderData);
		}

		/// <summary>
		/// Assigns series with data containing in the specified series data container.
		/// </summary>
		/// <param name="series">The series to add.</param>
		/// <param name="seriesData">The series data contatiner.</param>
		public void AddSeries(Series series, SeriesData seriesData) {
			// Dictionary.Add throws on a duplicate series, so adding the same series twice fails
			// before the Series list changes. A null container is replaced by an empty one.
			SeriesData.Add(series, seriesData ?? new SeriesData());
			Series.Add(series);
			// Derived interactions rebuild their layout or cache here, so each add or remove
			// triggers a full recalculation.
			UpdateData();
		}
		/// <summary>
		/// Gets the lower value of all processed data values of the specified axis type within all series that this series interaction contains.
		/// Returns positive infinity if the interaction doesn't contain any series with data.
		/// </summary>
		/// <param name="axisType">The type of an axis to which the arguments belong.</param>
		public double GetMinAbsValue(AxisType axisType) {
			// Series without refined data are skipped; with none left, positive infinity is
			// returned.
			double minAbs = double.PositiveInfinity;
			foreach(KeyValuePair<Series, SeriesData> data in SeriesData) {
				if(data.Value.RefinedData != null) {
					minAbs = System.Math.Min(minAbs, data.Value.RefinedData.GetMinAbsValue(axisType));
				}
			}
			return minAbs;
		}
		/// <summary>
		/// Gets the lower and the upper bounds of processed data values of the specified axis type within all series that this series interaction contains.
		/// </summary>
		/// <param name="axisType">The type of an axis to which the arguments belong.</param>
		public virtual IMinMaxValues GetMinMaxValues(AxisType axisType) {
			IMinMaxValues minMax = null;
			foreach(KeyValuePair<Series, SeriesData> data in SeriesData) {
				if(data.Value.RefinedData != null) {
					IMinMaxValues seriesMinMax = data.Value.RefinedData.GetMinMaxValues(axisType);
					// The per-series ranges are merged with MinMaxValues.Intersect, and the first
					// series seeds the result.
					minMax = minMax != null ? MinMaxValues.Intersect(minMax, seriesMinMax) : seriesMinMax;
				}
			}
			// With no refined data at all, a default MinMaxValues is returned instead of null.
			return minMax ?? new MinMaxValues();
		}

		/// <summary>
		/// Removes series data.
		/// </summary>
		/// <param name="series">A series whose data will be removed.</param>
		public SeriesData RemoveSeries(Series series) {
			SeriesData value;
			// Removing a series that was never added returns null, but UpdateData still runs.
			SeriesData refinedData = SeriesData.Remove(series, out value) ? value : null;
			Series.Remove(series);
			UpdateData();
			return refinedData;
		}

		/// <summary>
		/// Gets the sorted data intervals within the visual range of the X-axis.
		/// </summary>
		public List<(int Start, int End)> GetSortedIntervals(RefinedDataContainer data) {
			RefinedArray argumentValues = data.SortedData[SeriesDataMemberType.Argument];

			IMinMaxValues visualRange = Group.AxisX.Data.RefinedVisualRange;
			int start = ArrayUtils.BinarySearch(argumentValues, visualRange.Min, false);
			int end = ArrayUtils.BinarySearch(argumentValues, visualRange.Max, false);
			// The search results are widened by one point on each side so segments that start or
			// end off-screen still draw, then clamped to the array bounds.
			start = System.Math.Max(0, start - 1); // find points which are 'invisible' but covers visual part.
			end = System.Math.Min(argumentValues.Count - 1, end + 1);

			return LimitIntervals(data.SortedIntervals, start, end);
		}

		/// <summary>
		/// Base interactions place crosshair labels with no offset; side-by-side bars override this
		/// to point at their own bar.
		/// </summary>
		protected virtual DrawingOffset GetCrosshairLabelOffset(Series series) {
			return new DrawingOffset();
		}

		/// <summary>
		/// Gets a list of series labels that represent series displayed in a crosshair panel.
		/// </summary>
		/// <param name="axisX">Geometry information of an X-axis.</param>
		/// <param name="axisY">Geometry information of a Y-axis.</param>
		/// <param name="mapping">A coordinate system associated with this interaction.</param>
		public virtual List<CrosshairSeriesLabel> GetCrosshairData(CrosshairAxisLabelItem axisX, CrosshairAxisLabelItem axisY, IDrawingAreaMapping mapping, double searchRadius) {
			List<CrosshairSeriesLabel> data = new List<CrosshairSeriesLabel>();
			if(Group != null) {
				int drawingId = 0;
				foreach(Series series in Series) {
					Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue> values = new Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue>();
					// The SeriesData lookup comes before the null and visibility checks, so every
					// entry in Series must also be a key in SeriesData.
					if (SeriesData[series].RefinedData != null && series != null && series.Visible) {
						ICrosshairSeriesView view = series.ActualView as ICrosshairSeriesView;
						if (view != null && view.ShowInCrosshair) {
							CrosshairSeriesData customValues = view.GetCrosshairData(this, series, mapping, searchRadius, axisX.RefinedValue, axisY.RefinedValue);
							if (customValues.Values.Count > 0) {
								// The Argument entry gives the label's X position and is skipped
								// in the loop below, so it never becomes a label value of its own.
								double xPosition = customValues.Values[SeriesDataMemberType.Argument];
								foreach(SeriesDataMemberType member in customValues.Values.Keys) {
									if (member == SeriesDataMemberType.Argument)
										continue;
									CrosshairSeriesLabelRelativePosition relativePosition = view.GetCrosshairLabelRelativePosition(customValues.Values, member);
									DrawingOffset crosshairLabelOffset = GetCrosshairLabelOffset(series);
									CrosshairSeriesLabelPosition pos = new CrosshairSeriesLabelPosition(xPosition, customValues.Values[member], axisX.Axis.ActualKey, axisY.Axis.ActualKey, relativePosition, crosshairLabelOffset);
									var realValue = customValues.RealValues[member];
									var nativeValue = SeriesData[series].RefinedData?.ScaleTypeMaps?[axisY.Axis.AxisType].GetNativeValue(realValue);
									// A member whose value has no native equivalent on the Y scale
									// is left out of the label.
									if (nativeValue != null) {
										Point p = mapping.RefinedToScreen(xPosition, customValues.Values[member], true);
										Color color = view.GetCrosshairColor(series, customValues.Values, member);
										values.Add(member, new CrosshairSeriesLabelValue(realValue, nativeValue, color, pos, p));
									}
								}
								// A series gets a label only if it has at least one value and its
								// argument maps to a native X value. drawingId counts only the
								// labels actually added.
								if(values.Any()) {
									object nativeValue = SeriesData[series].RefinedData?.ScaleTypeMaps?[axisX.Axis.AxisType].GetNativeValue(xPosition);
									if (nativeValue != null) {
										data.Add(new CrosshairSeriesLabel(series, drawingId++, axisX.Axis, axisY.Axis, xPosition, nativeValue, values, customValues.UnderlyingData));
									}
								}
							}
						}
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Gets data to display in a crosshair panel.
		/// </summary>
		/// <param name="series">A series for which a crosshair panel is created.</param>
		/// <param name="mapping">A coordinate system associated with the current series view.</param>
		/// <param name="searchRadius">The radius used to search for the point closest to the specified index.</param>
		/// <param name="argument">The argument value by which appropriate values will be extracted.</param>
		/// <param name="value">The main value by which appropriate values will be extracted.</param>
		/// <returns>An instance of the <see cref="CrosshairSeriesData" /> class that contains appropriate point data.</returns>
		public CrosshairSeriesData GetClosestByDistance(Charts.Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) {
			// Both lookups throw if the series is not in SeriesData.
			return SeriesData[series].RefinedData.GetClosestByDistance(mapping, searchRadius, argument, value);
		}

		/// <summary>
		/// Gets data to display in a crosshair panel, by searching the closest index to the specified arguments.
		/// </summary>
		/// <param name="series">A series for which a crosshair panel is created.</param>
		/// <param name="mapping">A coordinate system associated with the current series view.</param>
		/// <param name="searchRadius">The radius used to search for the point closest to the specified index.</param>
		/// <param name="argument">The argument value by which appropriate values will be extracted.</param>
		/// <param name="value">The main value by which appropriate values will be extracted.</param>
		/// <param name="view">An appropriate series view.</param>
		/// <param name="getDistance">A method used to calculate the distance between two points on the screen.</param>
		public CrosshairSeriesData GetClosestByArgument(Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value, ICrosshairSeriesView view, System.Func<double, double, double> getDistance) {
			return SeriesData[series].RefinedData.GetClosestByArgument(mapping, searchRadius, argument, value, view, getDistance);
		}
	}
}
