/*
 * Argument axis for a Smith chart with fixed settings: it is never reversed, has an empty key,
 * does not zoom beyond factor 1, treats no property as a key, and uses grid factor 100. Its scale
 * options always return one SmithGridAlignment built from SmithGridAlignment.PositiveGridValues.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SmithAxisX : Axis {
        readonly SmithAxisXRange defaultRange = new SmithAxisXRange();
        readonly SmithScaleOptions scaleOptions = new SmithScaleOptions(new SmithGridAlignment(SmithGridAlignment.PositiveGridValues));

        protected internal override bool ActualReverse => false;

        protected internal override string ActualKey => string.Empty;

        protected internal override AxisType AxisType => AxisType.Argument;

        protected override SmithScaleOptions UserScaleOptions => scaleOptions;

        protected internal override AxisRangeBase ActualRange => defaultRange;

        protected internal override double ActualMaxZoomFactor => 1;

        protected internal override bool IsKeyProperty(AvaloniaProperty property) => false;

        protected internal override double GetGridFactor(ChartElementPosition position) => 100;
    }
}
