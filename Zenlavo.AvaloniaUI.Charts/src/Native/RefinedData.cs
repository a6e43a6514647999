/*
 * Holds one array of refined, scale-mapped values per data member of a series, filled from an
 * ISeriesDataAdapter through per-axis scale type maps, and answers range and crosshair queries
 * over those arrays. The expected order is Clear, then Initialize (register members and create
 * arrays), then Load (fill them); Add, Remove and Update later edit the UserData arrays in place.
 * Every data change empties the cached finite-value intervals, which SortedIntervals and
 * UserIntervals rebuild lazily on next access. Crosshair lookups either search the sorted argument
 * arrays near a query argument or scan every point for the smallest screen distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    /// <summary>
    /// Subclasses decide whether SortedData and UserData are the same arrays; the base edits and
    /// distance-scans UserData but reads SortedData for argument search, min/max and argument-based
    /// crosshair values.
    /// </summary>
    public abstract class RefinedDataContainer {
        ISeriesDataAdapter adapter;
        Dictionary<AxisType, ScaleTypeMap> scaleTypeMaps;

        /// <summary>
        /// Members grouped by the axis they map to, filled by Initialize; crosshair results report
        /// one value per listed member, and the argument search indexes the AxisType.Argument entry
        /// directly, so it throws KeyNotFoundException if no argument member was registered.
        /// </summary>
        readonly Dictionary<AxisType, List<SeriesDataMemberType>> dataMembers = new Dictionary<AxisType, List<SeriesDataMemberType>>();

        public abstract Dictionary<SeriesDataMemberType, RefinedArray> SortedData { get; }
        public abstract Dictionary<SeriesDataMemberType, RefinedArray> UserData { get; }

        /// <summary>
        /// Cached runs (start, end) of indexes at which every array is finite; an empty list means
        /// "not computed yet", which is why every data change calls ClearIntervals.
        /// </summary>
        List<ValueTuple<int, int>> sortedIntervals = new List<ValueTuple<int, int>>();
        List<ValueTuple<int, int>> userIntervals = new List<ValueTuple<int, int>>();

        /// <summary>
        /// Set to adapter.ItemCount by Initialize and then moved up or down by the number of
        /// indexes passed to Add or Remove.
        /// </summary>
        public int Count { get; private set; }
        public ISeriesDataAdapter Adapter { get { return adapter; } }
        public Dictionary<AxisType, ScaleTypeMap> ScaleTypeMaps { get { return scaleTypeMaps; } }
        public IList<ValueTuple<int, int>> SortedIntervals { get { return EnsureIntervals(SortedData, sortedIntervals); } }
        public IList<ValueTuple<int, int>> UserIntervals { get { return EnsureIntervals(UserData, userIntervals); } }

        protected abstract void ClearData();
        protected abstract void Initialize(SeriesDataMemberType dataMember, bool isSorted, int count);

        void ClearIntervals() {
            sortedIntervals.Clear();
            userIntervals.Clear();
        }
        /// <summary>
        /// Returns null if any argument array is empty, -1 if no finite candidate was found,
        /// otherwise the best index. The search result is treated as a candidate that may equal
        /// Count: it is clamped to Count - 1, and above zero it is compared with the previous
        /// element, keeping the nearer by getDistance. With an absolute-difference getDistance,
        /// arguments [1, 3, 5], query 4 and a result of 2: |5-4| = 1 is not beaten by |3-4| = 1, so
        /// index 2 stays. Across several argument members the winner is chosen by plain absolute
        /// difference, not by getDistance.
        /// </summary>
        int? GetClosestIndexByArgument(double refinedArgument, Func<double, double, double> getDistance) {
            int minimalRefinedArgumentIndex = -1;
            double minimalRefinedArgumentValue = double.NaN;
            foreach(var dataMember in dataMembers[AxisType.Argument]) {
                if(SortedData[dataMember].Count == 0) return null;
                int refinedArgumentIndex = SortedData[dataMember].BinarySearch(refinedArgument);
                if(refinedArgumentIndex >= Count)
                    refinedArgumentIndex = Count - 1;
                else if(refinedArgumentIndex > 0) {
                    double distance = getDistance(SortedData[dataMember][refinedArgumentIndex], refinedArgument);
                    if(getDistance(SortedData[dataMember][refinedArgumentIndex - 1], refinedArgument) < distance)
                        refinedArgumentIndex -= 1;
                }                
                var curSortedData = SortedData[dataMember][refinedArgumentIndex];
                // Non-finite candidates are skipped; the first finite one is always accepted,
                // later ones only if strictly nearer.
                if(double.IsFinite(curSortedData) && (minimalRefinedArgumentIndex < 0 || Math.Abs(curSortedData - refinedArgument) < Math.Abs(minimalRefinedArgumentValue - refinedArgument))) {
                    minimalRefinedArgumentIndex = refinedArgumentIndex;
                    minimalRefinedArgumentValue = curSortedData;
                }
            }
            return minimalRefinedArgumentIndex;
        }

        /// <summary>
        /// Reads every registered member at the index from SortedData and attaches the adapter's
        /// underlying data for that index; a negative index yields an empty value set with no
        /// underlying data.
        /// </summary>
        CrosshairSeriesData GetClosestData(int index) {
            Dictionary<SeriesDataMemberType, double> values = new Dictionary<SeriesDataMemberType, double>();
            string underlyingData = null;
            if(index >= 0) {
                foreach(var dataMembers in dataMembers.Values) {
                    foreach(var dataMember in dataMembers) {
                        values.Add(dataMember, SortedData[dataMember][index]);
                    }
                }               
                underlyingData = adapter?.GetUnderlyingData(index);
            }
            return new CrosshairSeriesData(values, underlyingData);
        }
        /// <summary>
        /// Interpolates between the found point and the neighbour on the query's side, always
        /// measuring the fraction from the lower argument. If the found argument is below the
        /// query, the next point is the upper end; if above, the previous point becomes refArgument
        /// and the found one the upper end. Example: arguments 2 and 6, query 3 gives fraction
        /// (3-2)/(6-2) = 0.25. When no neighbour exists (edge of the data, or an exact hit) the
        /// stored values are used unchanged. No underlying data is attached.
        /// </summary>
        CrosshairSeriesData InterpolateClosestData(ICrosshairSeriesView view, int index, double argument) {
            Dictionary<SeriesDataMemberType, double> values = new Dictionary<SeriesDataMemberType, double>();
            if(index >= 0) {
                // Reads the Argument member's array by its key, not through the grouped member
                // list.
                double refArgument = SortedData[SeriesDataMemberType.Argument][index];
                int nextIndex = index;
                double nextArgument = refArgument;
                if(refArgument < argument && index < Count - 1) {
                    nextIndex = index + 1;
                    nextArgument = SortedData[SeriesDataMemberType.Argument][nextIndex];
                } 
                else if(refArgument > argument && index > 0) {
                    nextIndex = index - 1;
                    refArgument = SortedData[SeriesDataMemberType.Argument][nextIndex];
                }
                foreach(var dataMembers in dataMembers.Values) {
                    foreach(var dataMember in dataMembers) {
                        double value = (index != nextIndex) ? view.Interpolate(SortedData, dataMember, Math.Min(index, nextIndex),
                                Math.Max(index, nextIndex), (argument - refArgument) / (nextArgument - refArgument)) : SortedData[dataMember][index];
                        values.Add(dataMember, value);
                    }
                }
            }
            return new CrosshairSeriesData(values, null);
        }
        /// <summary>
        /// Scans indexes 0..Count-1; an index belongs to a run only if every array in data is
        /// finite there, and the first non-finite array closes any open run and abandons that
        /// index. Example: finite at 0 and 1, NaN at 2, finite at 3 gives (0, 1) and (3, 3); the
        /// last run is added after the loop.
        /// </summary>
        IList<ValueTuple<int, int>> EnsureIntervals(Dictionary<SeriesDataMemberType, RefinedArray> data, List<ValueTuple<int, int>> intervals) {
            if(intervals.Count == 0) {
                int startValue = -1;
                int endValue = -1;
                for(int i = 0; i < Count; i++) {
                    foreach(var array in data.Values) {
                        if(double.IsFinite(array[i])) {
                            if(startValue < 0)
                                startValue = i;
                        }
                        else {
                            // A run is added only once endValue has been set, so an index whose
                            // first array is finite but a later one is not never starts a run.
                            if(startValue >= 0 && endValue >= 0)
                                intervals.Add(new ValueTuple<int, int>(startValue, endValue));
                            startValue = -1;
                            endValue = -1;
                            break;
                        }
                    }
                    if(startValue >= 0)
                        endValue = i;
                }
                if(startValue >= 0 && endValue >= 0)
                    intervals.Add(new ValueTuple<int, int>(startValue, endValue));
            }
            return intervals;
        }

        /// <summary>
        /// Drops the arrays and member registrations; cached intervals are cleared by Initialize
        /// for each member it registers.
        /// </summary>
        public void Clear() {
            ClearData();
            Count = 0;
            dataMembers.Clear();
        }
        /// <summary>
        /// Registers each member under its axis and creates its array sized for adapter.ItemCount,
        /// flagging only the Argument member as sorted and only when the adapter reports sorted
        /// data. Values are not filled here; Load does that. Members are appended, so Clear must
        /// run first, otherwise members are listed twice and a subclass adding to a dictionary by
        /// the same key throws.
        /// </summary>
        public void Initialize(ISeriesDataAdapter seriesAdapter, IReadOnlyList<SeriesDataMemberType> adapterDataMembers, Dictionary<AxisType, ScaleTypeMap> axisMaps) {
            adapter = seriesAdapter;
            scaleTypeMaps = axisMaps;
            foreach(var dataMember in adapterDataMembers) {
                var axisType = dataMember.ToAxisType();
                if(!dataMembers.ContainsKey(axisType))
                    dataMembers.Add(axisType, new List<SeriesDataMemberType>());
                dataMembers[axisType].Add(dataMember);
                bool isSorted = adapter.IsDataSorted && dataMember == SeriesDataMemberType.Argument;
                Initialize(dataMember, isSorted, adapter.ItemCount);
                ClearIntervals();
            }
            Count = adapter.ItemCount;
        }
        /// <summary>
        /// Inserts the refined value of each listed index into every UserData array one at a time
        /// in list order, so each index refers to the array as already shifted by earlier
        /// insertions in the list.
        /// </summary>
        public virtual void Add(List<int> indexes) {
            foreach(var item in UserData) {
                for(int i = 0; i < indexes.Count; i++)
                    item.Value.Insert(indexes[i], scaleTypeMaps[item.Key.ToAxisType()].GetRefinedValue(adapter, indexes[i], item.Key));
            }
            Count += indexes.Count;
            ClearIntervals();
        }
        /// <summary>
        /// Removes in list order, so each index refers to the array as already shortened by earlier
        /// removals in the list.
        /// </summary>
        public virtual void Remove(List<int> indexes) {
            foreach(var item in UserData) {
                 for(int i = 0; i < indexes.Count; i++)
                     item.Value.RemoveAt(indexes[i]);
            }
            Count -= indexes.Count;
            ClearIntervals();
        }
        /// <summary>
        /// Overwrites values in place; Count is unchanged.
        /// </summary>
        public virtual void Update(List<int> indexes) {
            foreach(var item in UserData) {
                for(int i = 0; i < indexes.Count; i++)
                    item.Value[indexes[i]] = scaleTypeMaps[item.Key.ToAxisType()].GetRefinedValue(adapter, indexes[i], item.Key);
            }
            ClearIntervals();
        }
        /// <summary>
        /// Fills positions 0..ItemCount-1 by assignment, so it relies on Initialize having created
        /// the arrays for the adapter's current ItemCount.
        /// </summary>
        public virtual void Load() {
            foreach(var item in UserData) {
                for(int i = 0; i < adapter.ItemCount; i++)
                    item.Value[i] = scaleTypeMaps[item.Key.ToAxisType()].GetRefinedValue(adapter, i, item.Key);
            }
            ClearIntervals();
        }

        /// <summary>
        /// Minimum over all arrays on the axis; positive infinity when no member maps to it.
        /// </summary>
        public double GetMinAbsValue(AxisType axisType) {
            double minAbsValue = double.PositiveInfinity;
            foreach(var item in SortedData) {
                if (item.Key.ToAxisType() == axisType)
                    minAbsValue = Math.Min(minAbsValue, item.Value.MinAbsValue);
            }
            return minAbsValue;
        }        
        /// <summary>
        /// Folds each array on the axis into a MinMaxValues with Intersect; returns the default
        /// instance when no member maps to the axis.
        /// </summary>
        public IMinMaxValues GetMinMaxValues(AxisType axisType) {
            MinMaxValues minMaxValues = new MinMaxValues();
            foreach(var item in SortedData) {
                if (item.Key.ToAxisType() == axisType)
                    minMaxValues = MinMaxValues.Intersect(minMaxValues, item.Value);
            }
            return minMaxValues;
        }

        /// <summary>
        /// Finds a candidate index by argument, then builds either the exact point or an
        /// interpolated point according to view.CrosshairMode; the result is returned only if it
        /// passes the screen-space radius test, otherwise an empty CrosshairSeriesData.
        /// </summary>
        public CrosshairSeriesData GetClosestByArgument(IDrawingAreaMapping mapping, double searchRadius, double refinedArgument, double refinedValue, ICrosshairSeriesView view, Func<double, double, double> getDistance) {
            int? index = GetClosestIndexByArgument(refinedArgument, getDistance);
            Point screenPoint = mapping.RefinedToScreen(refinedArgument, refinedValue, false);
            // A radius of zero or less disables the test; otherwise any non-argument value whose
            // screen point lies within the radius accepts the data. Squared lengths avoid a square
            // root: radius 5 and offset (3, 4) gives 25 <= 25, accepted.
            bool IsInSearchRadius(CrosshairSeriesData data, double argument) {
                if(searchRadius > 0.0) {
                    foreach(var item in data.Values) {
                        if(item.Key == SeriesDataMemberType.Argument) continue;
                        var d = mapping.RefinedToScreen(argument, item.Value, false) - screenPoint;
                        if(d.X * d.X + d.Y * d.Y <= searchRadius * searchRadius)
                            return true;
                    }
                    return false;
                }
                return true;
            }
            if(index != null && index.Value >= 0) {
                switch(view.CrosshairMode) {
                    case CrosshairSeriesMode.Point:
                        var closestData = GetClosestData(index.Value);
                        if(IsInSearchRadius(closestData, closestData.Values[SeriesDataMemberType.Argument]))
                            return closestData;
                        break;
                    case CrosshairSeriesMode.Interpolate:
                        var interpolatedData = InterpolateClosestData(view, index.Value, refinedArgument);
                        if(IsInSearchRadius(interpolatedData, interpolatedData.Values[SeriesDataMemberType.Argument]))
                            return interpolatedData;
                        break;
                }
            }
            // Reached for a null or negative index, an unhandled crosshair mode, or a point
            // outside the radius.
            return new CrosshairSeriesData();
        }
        /// <summary>
        /// Linear scan over every point of UserData, measuring squared screen distance to the query
        /// point. When several members share an axis, the one closest to the query coordinate
        /// represents the point. A point is accepted only strictly inside the radius (or with any
        /// distance when the radius is zero or less), and ties keep the earliest index because a
        /// new point must be strictly closer.
        /// </summary>
        public CrosshairSeriesData GetClosestByDistance(IDrawingAreaMapping mapping, double searchRadius, double refinedArgument, double refinedValue) {
            // A NaN v1 means no candidate yet, so v2 is taken; on equal distance v2 wins. Example:
            // expected 5, v1 3, v2 7 gives 2 < 2 false, so 7.
            double closest(double excepted, double v1, double v2) {
                if(double.IsNaN(v1)) return v2;
                else if(Math.Abs(excepted - v1) < Math.Abs(excepted - v2)) return v1;
                else return v2;
            }
            int index = -1;
            double minDistance = double.PositiveInfinity;
            Point initialPoint = mapping.RefinedToScreen(refinedArgument, refinedValue, false);
            double calcDistance(double argument, double value) => GeometricUtils.ToVector(mapping.RefinedToScreen(argument, value, false), initialPoint).SquaredLength;
            double squareRadius = searchRadius * searchRadius;
            for(int i = 0; i < Count; i++) {
                double currentArgument = double.NaN;
                double currentValue = double.NaN;
                foreach(var item in UserData) {
                    switch(item.Key.ToAxisType()) {
                        case AxisType.Argument:
                            currentArgument = closest(refinedArgument, currentArgument, item.Value[i]);
                            break;
                        case AxisType.Value:
                            currentValue = closest(refinedValue, currentValue, item.Value[i]);
                            break;
                        default:
                            // Only argument and value axes are expected among data members.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // Points where either resolved coordinate is NaN are ignored.
                if(!double.IsNaN(currentArgument) && !double.IsNaN(currentValue)) {
                    double currentDistance = calcDistance(currentArgument, currentValue);
                    if(index < 0 || minDistance > currentDistance) {
                        if(searchRadius <= 0.0 || currentDistance < squareRadius) {
                            index = i;
                            minDistance = currentDistance;
                        }
                    }
                }
            }
            // Values come from UserData at the found index, so they follow the adapter's item
            // order.
            var values = new Dictionary<SeriesDataMemberType, double>();
            string underlyingData = null;
            if(index >= 0) {
                foreach(var dataMembers in dataMembers.Values) {
                    foreach(var dataMember in dataMembers) {
                        values.Add(dataMember, UserData[dataMember][index]);
                    }
                }
                underlyingData = adapter?.GetUnderlyingData(index);
            }
            return new CrosshairSeriesData(values, underlyingData);
        }
    }

    /// <summary>
    /// One dictionary serves as both SortedData and UserData, so edits through UserData are exactly
    /// what the argument search and range queries read.
    /// </summary>
    class SortedRefinedDataContainer : RefinedDataContainer {
        readonly Dictionary<SeriesDataMemberType, RefinedArray> sortedData = new Dictionary<SeriesDataMemberType, RefinedArray>();

        public override Dictionary<SeriesDataMemberType, RefinedArray> SortedData { get { return sortedData; } }
        public override Dictionary<SeriesDataMemberType, RefinedArray> UserData { get { return sortedData; } }

        protected override void ClearData() {
            sortedData.Clear();
        }
        protected override void Initialize(SeriesDataMemberType dataMember, bool isSorted, int count) {
           // Dictionary.Add throws if the member is already registered, which is why Clear must
           // precede Initialize.
           sortedData.Add(dataMember, new RefinedArray(isSorted, count));
        }
    }
}
