/*
 * Gathers series that share X axis, Y axis and drawing-area keys, holding the scale type maps
 * shared by the whole group and one SeriesInteraction per interaction key taken from each series'
 * view. Adding a series creates its interaction on first use and links it back to the group;
 * removing a series drops an interaction once it becomes empty, and IsEmpty turns true when none
 * remain. Range queries fold the answers of all interactions into one result.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    /// <summary>
    /// Used as a dictionary key, relying on the struct's default field-by-field equality of the
    /// three strings.
    /// </summary>
    public struct SeriesGroupKey {
        public string AxisXKey { get; }
        public string AxisYKey { get; }
        public string DrawingAreaKey { get; }

        public SeriesGroupKey(string axisXKey, string axisYKey, string drawingAreaKey) {
            AxisXKey = axisXKey;
            AxisYKey = axisYKey;
            DrawingAreaKey = drawingAreaKey;
        }
    }
    public sealed class SeriesGroup {
        public SeriesGroupKey Key { get; }
        public bool IsEmpty { get { return Interactions.Count == 0; } }
        public bool ShouldResetScaleTypeMaps { get { return ScaleTypeMaps.Values.Any(map => map.ShouldResetOnUpdate); } }

        public Dictionary<object, SeriesInteraction> Interactions { get; } = new Dictionary<object, SeriesInteraction>();
        public Dictionary<AxisType, ScaleTypeMap> ScaleTypeMaps { get; } = new Dictionary<AxisType, ScaleTypeMap>();

        public Axis AxisX { get; set; }
        public Axis AxisY { get; set; }

        /// <summary>
        /// Builds one ScaleTypeMap per axis type in the given scale types; nothing here replaces
        /// them afterwards.
        /// </summary>
        public SeriesGroup(SeriesGroupKey key, Dictionary<AxisType, ScaleType> scaleTypes) {
            Key = key;
            foreach(AxisType type in scaleTypes.Keys) {
                if(!ScaleTypeMaps.ContainsKey(type))
                    ScaleTypeMaps.Add(type, ScaleTypeMap.Create(scaleTypes[type]));
            }
        }
        public void AddSeries(Series series, SeriesViewBase view, SeriesData data) {
            object key = view.GetSeriesInteractionKey();
            if(!Interactions.ContainsKey(key)) {
                var interaction = view.CreateSeriesInteraction();
                interaction.Group = this;
                Interactions.Add(key, interaction);
            }
            Interactions[key].AddSeries(series, data);
        }
        public SeriesData RemoveSeries(Series series, SeriesViewBase view) {
            object key = view.GetSeriesInteractionKey();
            if(Interactions.TryGetValue(key, out SeriesInteraction interaction)) {
                var data = interaction.RemoveSeries(series);
                if(interaction.IsEmpty) {
                    Interactions.Remove(key);
                }
                return data;
            }
            return null;
        }
        /// <summary>
        /// Positive infinity when the group has no interactions.
        /// </summary>
        public double GetMinAbsValue(AxisType axisType) {
            double minAbsValue = double.PositiveInfinity;
            foreach(SeriesInteraction interaction in Interactions.Values) {
                minAbsValue = System.Math.Min(minAbsValue, interaction.GetMinAbsValue(axisType));
            }
            return minAbsValue;
        }
        /// <summary>
        /// The first interaction's result seeds the fold; with no interactions a default
        /// MinMaxValues is returned instead of null.
        /// </summary>
        public IMinMaxValues GetMinMaxValues(AxisType axisType) {
            IMinMaxValues minMaxValues = null;
            foreach(SeriesInteraction interaction in Interactions.Values) {
                IMinMaxValues intersection = interaction.GetMinMaxValues(axisType);
                minMaxValues = minMaxValues != null ? MinMaxValues.Intersect(minMaxValues, intersection) : intersection;
            }
            return minMaxValues ?? new MinMaxValues();
        }
    }
}
