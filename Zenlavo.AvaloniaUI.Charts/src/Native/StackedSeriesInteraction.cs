/*
 * Stacks several series by merging their points into one argument-sorted sequence of point
 * interactions, each holding one value slot per series. UpdateData rebuilds that sequence, fills
 * gaps inside a series by linear interpolation, inserts supply interactions where the set of
 * regular series changes between neighbours, and then calls Calculate on it. Render data and
 * crosshair lookups read this sequence afterwards. Render data is cached per series until the next
 * UpdateData, and the value-axis range comes from the sequence rather than from the series data.
 */
using Zenlavo.AvaloniaUI.Charts.Native;
using System.Collections.Generic;
using System.Linq;
using System;
using Avalonia;


namespace Zenlavo.AvaloniaUI.Charts.Native {
	class StackedSeriesInteraction : SeriesInteraction {
		/// <summary>
		/// Null until UpdateData first runs; AddSeries and RemoveSeries call UpdateData, which
		/// replaces it with whatever the virtual CreatePointInteractions returns.
		/// </summary>
		private SortedStackedPointInteractions pointInteractions = null;
		/// <summary>
		/// Never assigned after initialisation, so UpdateData always runs the interpolation and
		/// supply steps.
		/// </summary>
		private readonly bool isContinuousView = true;
		/// <summary>
		/// Per-series cache filled lazily by GetRenderData and emptied by UpdateData.
		/// </summary>
		private readonly Dictionary<Series, RenderData> renderData = new Dictionary<Series, RenderData>();

		public StackedSeriesInteraction(SeriesViewBase view) : base(view) { }

		/// <summary>
		/// Only series whose RefinedData is non-null take part, and a series' position i in this
		/// filtered list is its slot index in every point interaction.
		/// </summary>
		void CreatePointInteractions(bool truncateNegativeValues) {
			List<Series> series = new List<Series>();
			List<RefinedDataContainer> d1 = new List<RefinedDataContainer>();
			foreach(KeyValuePair<Series, SeriesData> data in SeriesData) {
				if(data.Value.RefinedData != null) {
					series.Add(data.Key);
					d1.Add(data.Value.RefinedData);
				}
			}

			pointInteractions = CreatePointInteractions(series, truncateNegativeValues);

			for(int i = 0; i < d1.Count; i++) {
				RefinedDataContainer data = d1[i];
				for(int j = 0; j < data.Count; j++) {
					double e1 = data.SortedData[SeriesDataMemberType.Argument][j];
					// Add returns the interaction for this argument; slot i gets the point's value
					// and its index in the series data, which GetCrosshairData later uses to fetch
					// underlying data.
					StackedPointInteraction p = pointInteractions.Add(e1);
					p.Values[i] = data.SortedData[SeriesDataMemberType.Value][j];
					p.AdapterIndices[i] = j;
				}
			}
		}

		void ClearSupplyInteractions() {
			// i is decremented after RemoveAt so the element shifted into position i is not
			// skipped; a null collection makes the condition false and the loop does not run.
			for(int i = 0; i < pointInteractions?.Count; i++) {
				if(pointInteractions[i].IsSupply) {
					pointInteractions.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// For each slot s, a missing point that follows a regular point gets an ActualValues entry
		/// interpolated linearly between that point and the next regular one. If no regular point
		/// follows, interpolation stops for that series. An empty point clears the left neighbour,
		/// so missing points after it wait for a new regular point.
		/// </summary>
		void FillActualValues() {
			for(int s = 0; s < pointInteractions?.Series.Count; s++) {
				int prevInteractionIndex = -1;
				for(int i = 0; i < pointInteractions.Count; i++) {
					if(pointInteractions[i].IsMissing(s) && prevInteractionIndex != -1) {
						int lastInteractionIndex = -1;
						for(int j = i + 1; j < pointInteractions.Count; j++) {
							if(pointInteractions[j].IsRegular(s)) {
								lastInteractionIndex = j;
								break;
							}
						}

						if(lastInteractionIndex < 0) {
							break;
						}

						double x1 = pointInteractions[prevInteractionIndex].Argument;
						double x2 = pointInteractions[lastInteractionIndex].Argument;
						double y1 = pointInteractions[prevInteractionIndex].Values[s].Value;
						double y2 = pointInteractions[lastInteractionIndex].Values[s].Value;

						double dX = x2 - x1;
						double dY = y2 - y1;

						for(int j = i; j < lastInteractionIndex; j++) {
							// Example: neighbours at arguments 0 and 4 with values 10 and 30 give
							// argument 1 the value (1 - 0) / 4 * 20 + 10 = 15.
							pointInteractions[j].ActualValues[s] = (pointInteractions[j].Argument - x1) / dX * dY + y1;
						}
					}
					else if(pointInteractions[i].IsEmpty(s)) {
						prevInteractionIndex = -1;
					}
					else if(pointInteractions[i].IsRegular(s)) {
						prevInteractionIndex = i;
					}
				}
			}
		}

		void AddSupplyInteractions() {
			// True when some series is regular in exactly one of the two interactions.
			bool NeedSupply(StackedPointInteraction interaction1, StackedPointInteraction interaction2) {
				for(int i = 0; i < interaction1.Count; i++) {
					if(interaction1.IsRegular(i) ^ interaction2.IsRegular(i)) {
						return true;
					}
				}
				return false;
			}

			// The supply keeps the regular slots of interaction. Each such slot takes its value
			// from supplyValues when that slot is regular there, and always takes its actual value
			// from supplyValues; other slots get NaN.
			void AddSupplyInteraction(int index, double argument, StackedPointInteraction interaction, StackedPointInteraction supplyValues) {
				StackedPointInteraction newInteraction = new StackedPointInteraction(argument, interaction.Count, true);
				for(int i = 0; i < interaction.Count; i++) {
					if(interaction.IsRegular(i)) {
						newInteraction.Values[i] = supplyValues.IsRegular(i) ? supplyValues.Values[i] : interaction.Values[i];
						newInteraction.ActualValues[i] = supplyValues.ActualValues[i];
					}
					else {
						newInteraction.ActualValues[i] = double.NaN;
					}
				}

				pointInteractions.Insert(index, newInteraction);
			}

			// Count is reread on each pass because inserts lengthen the list; a null collection
			// gives a null bound, so the loop does not run.
			for(int i = 0; i < pointInteractions?.Count - 1; i++) {
				StackedPointInteraction interaction = pointInteractions[i];
				StackedPointInteraction nextInteraction = pointInteractions[i + 1];
				if(NeedSupply(interaction, nextInteraction)) {
					// Two supplies go in at the current argument, with the current and the next
					// regular slots, both using the current actual values; two ++i plus the loop
					// step land on nextInteraction, so inserted items are never compared.
					if(interaction.IsRegular()) {
						AddSupplyInteraction(++i, interaction.Argument, interaction, interaction);
						AddSupplyInteraction(++i, interaction.Argument, nextInteraction, interaction);
						continue;
					}

					// One supply at the next argument keeps the current regular slots but takes
					// actual values from nextInteraction; ++i and the loop step again land on
					// nextInteraction.
					AddSupplyInteraction(++i, nextInteraction.Argument, interaction, nextInteraction);
				}
			}
		}

		/// <summary>
		/// For one series, collects the arguments of its regular interactions, a first value list
		/// of ActualValues plus StartValues and a second of StartValues alone; intervals index into
		/// these compacted lists.
		/// </summary>
		RenderData CreateRenderData(Series series) {
			List<double> argumentValues = new List<double>(pointInteractions.Count);
			List<IList<double>> valueValues = new List<IList<double>> {
				new List<double>(pointInteractions.Count),
				new List<double>(pointInteractions.Count)
			};

			// The slot index comes from the collection's own series list, matching the slots
			// written in CreatePointInteractions.
			int seriesIndex = pointInteractions.Series.IndexOf(series);
			var maxValue = pointInteractions.MinMax.Max;
			List<(int Start, int End)> intervals = new List<(int Start, int End)>();
			int index = 0;
			int start = -1;
			int end = -1;

			void AddInterval() {
				if(start >= 0 && end >= 0) {
					intervals.Add((start, end));
					start = -1;
					end = -1;
				}
			}

			for(int i = 0; i < pointInteractions.Count; i++) {
				StackedPointInteraction interaction = pointInteractions[i];
				if(interaction.IsRegular(seriesIndex)) {
					argumentValues.Add(interaction.Argument);
					double start_value = interaction.StartValues[seriesIndex];
					valueValues[0].Add(interaction.ActualValues[seriesIndex] + start_value);
					valueValues[1].Add(start_value);

					if(start < 0)
						start = index;
					end = index;
					index++;
				}
				else {
					AddInterval();
				}

				// A supply ends the current run unless the run holds one point. Example: regular
				// points 0 and 1 then a regular supply at 2 give interval (0, 2), while a regular
				// supply at 3 opens a run that continues.
				if(interaction.IsSupply) {
					if(start != end)
						AddInterval();
				}
			}
			AddInterval();

			return new RenderData(argumentValues, valueValues, intervals, true);
		}

		/// <summary>
		/// Returns null when empty, an exact argument match directly, otherwise the insertion
		/// point's neighbour closer on screen with both at value 0. A negative search result is
		/// read as the complement of the insertion point; ties go right. Example: arguments 2 and
		/// 5, argument 3, linear mapping: the index of 2.
		/// </summary>
		int? GetClosestPointInteraction(IDrawingAreaMapping mapping, double argument) {
			if(pointInteractions == null || pointInteractions.Count == 0) {
				return null;
			}

			int index = pointInteractions.BinarySearch(new StackedPointInteraction(argument, 0, false));
			if(index >= pointInteractions.Count) {
				return pointInteractions.Count - 1;
			}

			if(index >= 0) {
				return index;
			}

			index = ~index;
			Point initialPoint = mapping.RefinedToScreen(argument, 0, false);


			double CalcDistance(double x, double y) {
				Point point = mapping.RefinedToScreen(x, y, false);
				return GeometricUtils.ToVector(point, initialPoint).SquaredLength;
			}

			if(index >= pointInteractions.Count) {
				return pointInteractions.Count - 1;
			}

			if(index > 0) {
				double right = CalcDistance(pointInteractions[index].Argument, 0);
				double left = CalcDistance(pointInteractions[index - 1].Argument, 0);
				if(left < right) {
					index--;
				}
			}
			return index;
		}

		protected virtual SortedStackedPointInteractions CreatePointInteractions(IList<Series> series, bool truncateNegativeValues) {
			return new SortedStackedPointInteractions(series, truncateNegativeValues);
		}

		/// <summary>
		/// FillActualValues must run before AddSupplyInteractions, which copies actual values into
		/// supplies; clearing renderData makes GetRenderData rebuild from the new sequence.
		/// </summary>
		public override void UpdateData() {
			// The flag is true when any series has a value-axis maximum above zero; series without
			// refined data are ignored.
			CreatePointInteractions(SeriesData.Values.Any(data => {
				RefinedDataContainer d = data.RefinedData;
				if (d == null) return false;
				return d.GetMinMaxValues(AxisType.Value).Max > 0;
			}));
			if(isContinuousView) {
				ClearSupplyInteractions();
				FillActualValues();
				AddSupplyInteractions();
			}
			pointInteractions?.Calculate();
			renderData.Clear();
		}

		/// <summary>
		/// For the value axis, returns the range held by the point interactions; other axes use the
		/// base calculation.
		/// </summary>
		public override IMinMaxValues GetMinMaxValues(AxisType axisType) {
			if(axisType == AxisType.Value && pointInteractions != null) {
				return pointInteractions.MinMax;
			}
			return base.GetMinMaxValues(axisType);
		}

		/// <summary>
		/// Provides access to the series render data (series graphical properties).
		/// </summary>
		/// <param name="series">A series whose render data is requested. </param>
		public RenderData GetRenderData(Charts.Series series) {
			if(!renderData.ContainsKey(series)) {
				renderData[series] = CreateRenderData(series);
			}
			return renderData[series];
		}

		/// <summary>
		/// Gets additional pieces of information about points to be displayed in a crosshair panel.
		/// </summary>
		/// <param name="series">A series to which the point belongs.</param>
		/// <param name="mapping">An instance of the <see cref="IDrawingAreaMapping" /> interface providing mapping of point coordinates onto the screen surface.</param>
		/// <param name="argument">An argument value by which data will be searched.</param>
		public CrosshairSeriesData GetCrosshairData(Series series, IDrawingAreaMapping mapping, double argument) {
			// The slot index here comes from the Series list, not from the collection's own series
			// list.
			int seriesIndex = Series.IndexOf(series);
			if (seriesIndex >= 0) {
				int? closestInteractionIndex = GetClosestPointInteraction(mapping, argument);
				if (closestInteractionIndex.HasValue) {
					// If the closest interaction is not regular for this series, neighbours with
					// the same argument are searched backward, then forward, stopping at the first
					// regular one.
					if (!pointInteractions[closestInteractionIndex.Value].IsRegular(seriesIndex)) {
						while (closestInteractionIndex.Value > 0) {
							if (pointInteractions[closestInteractionIndex.Value - 1].Argument != pointInteractions[closestInteractionIndex.Value].Argument)
								break;
							closestInteractionIndex--;
							if (pointInteractions[closestInteractionIndex.Value].IsRegular(seriesIndex))
								break;
						}
					}

					if (!pointInteractions[closestInteractionIndex.Value].IsRegular(seriesIndex)) {
						while (closestInteractionIndex.Value < pointInteractions.Count - 1) {
							if (pointInteractions[closestInteractionIndex.Value + 1].Argument != pointInteractions[closestInteractionIndex.Value].Argument)
								break;
							closestInteractionIndex++;
							if (pointInteractions[closestInteractionIndex.Value].IsRegular(seriesIndex))
								break;
						}
					}

					Dictionary<SeriesDataMemberType, double> values = new Dictionary<SeriesDataMemberType, double>();
					Dictionary<SeriesDataMemberType, double> realValues = new Dictionary<SeriesDataMemberType, double>();
					var interaction = pointInteractions[closestInteractionIndex.Value];
					string underlyingData = null;
					// Values carry the stacked position (actual plus start value) that places the
					// label, and RealValues carry the series' own value. If nothing regular was
					// found, both stay empty and the base GetCrosshairData skips the series.
					if (pointInteractions[closestInteractionIndex.Value].IsRegular(seriesIndex)) {
						values.Add(SeriesDataMemberType.Argument, interaction.Argument);
						values.Add(SeriesDataMemberType.Value, interaction.ActualValues[seriesIndex] + interaction.StartValues[seriesIndex]);
						realValues.Add(SeriesDataMemberType.Argument, interaction.Argument);
						realValues.Add(SeriesDataMemberType.Value, interaction.ActualValues[seriesIndex]);
						underlyingData = SeriesData[Series[seriesIndex]].RefinedData?.Adapter?.GetUnderlyingData(interaction.AdapterIndices[seriesIndex]);
					}
					return new CrosshairSeriesData(values, realValues, underlyingData);
				}
			}
			return new CrosshairSeriesData();
		}

		/// <summary>
		/// Returns the base labels in reverse, opposite to the Series order.
		/// </summary>
		public override List<CrosshairSeriesLabel> GetCrosshairData(CrosshairAxisLabelItem axisX, CrosshairAxisLabelItem axisY, IDrawingAreaMapping mapping, double searchRadius) {
			List<CrosshairSeriesLabel> list = base.GetCrosshairData(axisX, axisY, mapping, searchRadius);
			list.Reverse();
			return list;
		}
	}
}
