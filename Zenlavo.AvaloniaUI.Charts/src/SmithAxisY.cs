/*
 * Fixed Y axis for Smith diagrams: it is never reversed, cannot zoom past a factor of 1.0, has an
 * empty key, and returns the same range and the same scale options aligned to all grid values.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SmithAxisY : Axis {
        readonly SmithAxisYRange defaultRange = new SmithAxisYRange();
        readonly SmithScaleOptions scaleOptions = new SmithScaleOptions(new SmithGridAlignment(SmithGridAlignment.AllGridValues));

        protected internal override bool ActualReverse => false;

        protected override SmithScaleOptions UserScaleOptions => scaleOptions;
        protected internal override double ActualMaxZoomFactor => 1.0;

        protected internal override string ActualKey => string.Empty;
        protected internal override AxisType AxisType => AxisType.Value;
        protected internal override AxisRangeBase ActualRange => defaultRange;
        /// <summary>
        /// No property counts as a key property, so property changes are never treated as key
        /// changes.
        /// </summary>
        protected internal override bool IsKeyProperty(AvaloniaProperty property) {
            return false;
        }

        /// <summary>
        /// Returns a constant grid factor of 100 for every position.
        /// </summary>
        protected internal override double GetGridFactor(ChartElementPosition position) {
            return 100;
        }
    }
}
