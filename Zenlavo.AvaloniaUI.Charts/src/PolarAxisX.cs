/*
 * Defines the angular axis of a polar chart: where the circle starts, which way it sweeps, and its
 * numeric scale options. Unlike the cartesian axes, it is never reversed and reports no key. Its
 * zoom limit is fixed at 1, and it returns its own PolarAxisXRange as its actual range.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class PolarAxisX : Axis
    {
        private readonly PolarAxisXRange defaultRange = new PolarAxisXRange();
        /// <summary>
        /// Created up front, so UserScaleOptions is non-null unless ScaleOptions is later set to
        /// null.
        /// </summary>
        PolarNumericScaleOptions scaleOptions = new PolarNumericScaleOptions();

        public double StartAngle { get => GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
        public SweepDirection SweepDirection { get => GetValue(SweepDirectionProperty); set => SetValue(SweepDirectionProperty, value); }
        public PolarNumericScaleOptions ScaleOptions
        {
            get => scaleOptions;
            set => SetAndRaise(ScaleOptionsProperty, ref scaleOptions, value);
        }

        protected internal override bool ActualReverse => false;
        protected override ScaleOptions UserScaleOptions => scaleOptions;
        /// <summary>
        /// A fixed limit of 1; there is no MaxZoomFactor property for users to set.
        /// </summary>
        protected internal override double ActualMaxZoomFactor => 1;
        protected internal override string ActualKey => string.Empty;
        protected internal override AxisType AxisType => AxisType.Argument;
        protected internal override AxisRangeBase ActualRange => defaultRange;

        protected internal override bool IsKeyProperty( AvaloniaProperty property )
        {
            return false;
        }

        /// <summary>
        /// Sweeps clockwise by default. StartAngle is registered without a default, so it starts at
        /// zero.
        /// </summary>
        public static readonly StyledProperty<SweepDirection> SweepDirectionProperty =
            AvaloniaProperty.Register<PolarAxisX, SweepDirection>( nameof( SweepDirection ), SweepDirection.Clockwise );
        public static readonly StyledProperty<double> StartAngleProperty =
            AvaloniaProperty.Register<PolarAxisX, double>( nameof( StartAngle ) );
        public static readonly DirectProperty<PolarAxisX, PolarNumericScaleOptions> ScaleOptionsProperty =
            AvaloniaProperty.RegisterDirect<PolarAxisX, PolarNumericScaleOptions>( nameof( ScaleOptions ),
            o => o.ScaleOptions, ( o, v ) => o.ScaleOptions = v );

        /// <summary>
        /// Returns the same factor for every position.
        /// </summary>
        protected internal override double GetGridFactor( ChartElementPosition position )
        {
            return 100;
        }
    }
}
