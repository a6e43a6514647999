/*
 * Keeps the chart's X and Y axes in two pairs of maps, one from axis key to axis and one from axis
 * to its layout, and keeps each pair in step as axes are reloaded, edited or re-keyed.
 * ChartController loads the axes from the chart first. Then UpdateAxesMaps links each series group
 * to the axes named by its keys and gives each axis its scale map and data range.
 * UpdateAxesLayouts later sizes every layout for the current viewport, and the lookup methods hand
 * those layouts to drawing code by key or by axis.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public sealed class AxesController
    {
        private readonly Dictionary<Axis, AxisLayout> layoutsX = new Dictionary<Axis, AxisLayout>();
        private readonly Dictionary<Axis, AxisLayout> layoutsY = new Dictionary<Axis, AxisLayout>();
        /// <summary>
        /// Keyed by ActualKey. UpdateAxes and UpdateAxis add an axis here and its layout to the
        /// matching layout map together, and the layout indexers in UpdateAxesLayouts and
        /// GetAxisXLayout rely on that pairing.
        /// </summary>
        private readonly Dictionary<string, Axis> axesX = new Dictionary<string, Axis>();
        private readonly Dictionary<string, Axis> axesY = new Dictionary<string, Axis>();

        /// <summary>
        /// True when either orientation has no axes, which is what makes
        /// ChartController.ProcessUpdates reload both lists from the chart.
        /// </summary>
        public bool IsEmpty => axesX.Count == 0 || axesY.Count == 0;
        public IEnumerable<Axis> AllAxes
        {
            get
            {
                foreach (var axis in axesX.Values)
                    yield return axis;
                foreach (var axis in axesY.Values)
                    yield return axis;
            }
        }

        public Dictionary<string, Axis> AxesX => axesX;
        public Dictionary<string, Axis> AxesY => axesY;

        public Dictionary<Axis, AxisLayout> LayoutsX => this.layoutsX;

        public Dictionary<Axis, AxisLayout> LayoutsY => this.layoutsY;

        /// <summary>
        /// Rebuilds one orientation from the chart's list. The layouts of the current axes are
        /// dropped first, because the key map is cleared next and they could no longer be reached
        /// through it. When several axes share an ActualKey, only the first one in the list is
        /// kept.
        /// </summary>
        private void UpdateAxes(Dictionary<string, Axis> local, Dictionary<Axis, AxisLayout> layouts, IReadOnlyList<Axis> remote)
        {
            foreach (var axis in local.Values)
            {
                if (layouts.ContainsKey(axis))
                    layouts.Remove(axis);
            }
            local.Clear();
            foreach (var axis in remote)
            {
                if (!local.ContainsKey(axis.ActualKey))
                {
                    local.Add(axis.ActualKey, axis);
                    layouts.Add(axis, new AxisLayout(axis));
                }
            }
        }

        /// <summary>
        /// Handles a property change on a single axis, which is the last element of the event's
        /// stack. The axis is taken out under its old key and re-added with a fresh AxisLayout, so
        /// any earlier layout state is discarded.
        /// </summary>
        private void UpdateAxis(Dictionary<string, Axis> local, Dictionary<Axis, AxisLayout> layouts, ChartElementChangedEventArgs e)
        {
            if (e.ElementsStack.Last() is Axis axis && (e is ChartElementPropertyChangedEventArgs args))
            {
                // When the changed property is the key itself, ActualKey already holds the new
                // value, so the stale entry has to be found by the old value, and a null old value
                // becomes the empty string. For example, renaming "A" to "B" removes "A" here and
                // adds "B" below.
                var key = !axis.IsKeyProperty(args.Args.Property)
                    ? axis.ActualKey
                    : args.Args.OldValue?.ToString() ?? string.Empty;

                if (local.ContainsKey(key))
                    local.Remove(key);
                if (layouts.ContainsKey(axis))
                    layouts.Remove(axis);
                // If another axis already holds the new key, this axis is left out of both maps.
                if (!local.ContainsKey(axis.ActualKey))
                {
                    // A user range edit arrives with the range object first in the stack and the
                    // axis last, so the range is applied to the axis data before the axis is
                    // re-added.
                    if (args.ElementsStack.First() is AxisRangeBase)
                        axis.Data.UpdateByUserRange(args.Args);

                    local.Add(axis.ActualKey, axis);
                    layouts.Add(axis, new AxisLayout(axis));
                }
            }
        }

        public void UpdateAxisX(ChartElementChangedEventArgs e)
        {
            UpdateAxis(axesX, layoutsX, e);
        }

        public void UpdateAxisY(ChartElementChangedEventArgs e)
        {
            UpdateAxis(axesY, layoutsY, e);
        }

        public void UpdateAxesX(ChartControl chart)
        {
            UpdateAxes(axesX, layoutsX, chart.ActualAxesX);
        }

        public void UpdateAxesY(ChartControl chart)
        {
            UpdateAxes(axesY, layoutsY, chart.ActualAxesY);
        }

        /// <summary>
        /// The scale maps are reset first so that the first group to reach an axis decides that
        /// axis's scale type.
        /// </summary>
        public void UpdateAxesMaps(IReadOnlyCollection<SeriesGroup> seriesGroups)
        {
            void UpdateBySeries(SeriesGroup group, Axis axis)
            {
                // Starts as the empty default, with Min at +∞ and Max at −∞, so the merge below
                // yields exactly the group's own min and max.
                IMinMaxValues range = new MinMaxValues();
                if (axis.Data.ScaleTypeMap == null)
                {
                    axis.Data.ScaleTypeMap = group.ScaleTypeMaps[axis.AxisType];
                    // A newly assigned scale map invalidates the axis layout, so the layout is
                    // cleared.
                    GetAxisLayout(axis)?.Clear();
                }
                else if (axis.Data.ScaleTypeMap.ScaleType != group.ScaleTypeMaps[axis.AxisType].ScaleType)
                {
                    // A later group whose scale type differs from the one already set leaves the
                    // axis range untouched, although the caller still links that group to the
                    // axis.
                    return;
                }
                range = MinMaxValues.Intersect(range, group.GetMinMaxValues(axis.AxisType));
                if (axis.ActualScaleOptions.DependsOnData)
                {
                    axis.ActualScaleOptions.UpdateByData(group.GetMinAbsValue(axis.AxisType));
                }
                axis.Data.UpdateByDataRange(range);
            }
            // With no series, each axis falls back to a scale map built from its own options and
            // to a range ensured by its data.
            if (seriesGroups.Count > 0)
            {
                foreach (var axis in AllAxes)
                {
                    axis.Data.ScaleTypeMap = null;
                }
                foreach (var group in seriesGroups)
                {
                    if (axesX.TryGetValue(group.Key.AxisXKey, out var axisX))
                    {
                        UpdateBySeries(group, axisX);
                        group.AxisX = axisX;
                    }
                    if (axesY.TryGetValue(group.Key.AxisYKey, out var axisY))
                    {
                        UpdateBySeries(group, axisY);
                        group.AxisY = axisY;
                    }
                }
            }
            else
            {
                foreach (var axis in AllAxes)
                {
                    axis.Data.ScaleTypeMap = ScaleTypeMap.Create(axis.ActualScaleOptions.ScaleType);
                    axis.Data.EnsureRange();
                }
            }
        }

        public void UpdateAxisRange(ChartElementChangedEventArgs e)
        {
            if (e.ElementsStack.Last() is Axis axis && (e is ChartElementPropertyChangedEventArgs args))
            {
                if (args.ElementsStack.First() is AxisRangeBase)
                    axis.Data.UpdateByUserRange(args.Args);
            }
        }

        public bool UpdateAxesLayouts(ChartControl chart, Rect viewport)
        {
            var updated = false;

            var dpiScale = ((IScaleProvider)chart).DpiScale;
            var axisX = chart.GetAxisXLength(viewport);
            var axisY = chart.GetAxisYLength(viewport);
            foreach (var axis in axesX.Values)
            {
                // The compound |= evaluates every Update call, so all layouts are refreshed even
                // after one has reported a change, and the result is true if any layout changed.
                updated |= layoutsX[axis].Update(chart.GetAxisXPosition(axis), axisX, dpiScale);
            }
            foreach (var axis in axesY.Values)
            {
                updated |= layoutsY[axis].Update(chart.GetAxisYPosition(axis), axisY, dpiScale);
            }
            return updated;
        }

        public IList<AxisLayout> GetAxesXLayouts()
        {
            // Returns a copied array, so the caller's list stays the same when axes are reloaded
            // later.
            return layoutsX.Values.ToArray();
        }

        public IList<AxisLayout> GetAxesYLayouts()
        {
            return layoutsY.Values.ToArray();
        }

        public AxisLayout GetAxisXLayout(string key)
        {
            if (!this.axesX.ContainsKey(key))
                return null;
            return this.layoutsX[this.axesX[key]];
        }

        public AxisLayout GetAxisYLayout(string key)
        {
            if (!this.axesY.ContainsKey(key))
                return null;
            return this.layoutsY[axesY[key]];
        }

        /// <summary>
        /// Looks in the X layouts first and then the Y layouts, and returns null when the axis is
        /// in neither.
        /// </summary>
        public AxisLayout GetAxisLayout(Axis axis)
        {
            if (this.layoutsX.ContainsKey(axis))
                return this.layoutsX[axis];
            if (this.layoutsY.ContainsKey(axis))
                return this.layoutsY[axis];
            return null;
        }
    }
}
