/*
 * Defines heatmap axes: an abstract base that holds the title, placement, zoom limit and
 * qualitative scale options, plus X and Y subclasses that build the mapping from data range to
 * viewport. The base returns one private HeatmapAxisRange as its actual range and reports an empty
 * key with no key property. Each subclass fixes its axis type and disables reversal. Each also
 * passes false for rotation when it builds its mapping, whatever rotated value it is given.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class HeatmapAxis : LinearAxis, INamedAxis
    {
        /// <summary>
        /// Created once per axis and returned as ActualRange, so the axis owns this range object
        /// and never replaces it.
        /// </summary>
        readonly HeatmapAxisRange range = new HeatmapAxisRange();
        double maxZoomFactor = CartesianAxis.DefaultMaxZoomFactor;
        protected override ScaleOptions UserScaleOptions => scaleOptions;
        protected internal override double ActualMaxZoomFactor => MaxZoomFactor;
        string title;
        AxisPosition position;
        /// <summary>
        /// Not initialized, so UserScaleOptions yields null until ScaleOptions is assigned.
        /// </summary>
        QualitativeScaleOptions scaleOptions;
        protected internal override string ActualKey => string.Empty;
        protected internal override AxisRangeBase ActualRange => range;
        protected abstract string DefaultTitle { get; }
        public AxisTitlePosition TitlePosition { get => GetValue(TitlePositionProperty); set => SetValue(TitlePositionProperty, value); }
        public bool ShowTitle { get => GetValue(ShowTitleProperty); set => SetValue(ShowTitleProperty, value); }
        public AxisPosition Position { get => position; set => SetAndRaise(PositionProperty, ref position, value); }
        public double MaxZoomFactor { get => maxZoomFactor; set => SetAndRaise(MaxZoomFactorProperty, ref maxZoomFactor, value); }
        public string Title { get => title; set => SetAndRaise(TitleProperty, ref title, value); }
        public QualitativeScaleOptions ScaleOptions
        {
            get => scaleOptions;
            set => SetAndRaise(ScaleOptionsProperty, ref scaleOptions, value);
        }

        /// <summary>
        /// As in CartesianAxis, the abstract DefaultTitle is read during construction, so each
        /// subclass's localized title becomes the starting Title.
        /// </summary>
        protected HeatmapAxis()
        {
            title = DefaultTitle;
        }

        /// <summary>
        /// Returns false for every property, which matches the empty ActualKey.
        /// </summary>
        protected internal override bool IsKeyProperty( AvaloniaProperty property )
        {
            return false;
        }

        public static readonly DirectProperty<HeatmapAxis, AxisPosition> PositionProperty =
            AvaloniaProperty.RegisterDirect<HeatmapAxis, AxisPosition>( nameof( Position ),
            o => o.Position, ( o, v ) => o.Position = v, AxisPosition.Near );
        public static readonly DirectProperty<HeatmapAxis, double> MaxZoomFactorProperty =
            AvaloniaProperty.RegisterDirect<HeatmapAxis, double>( nameof( MaxZoomFactor ),
            o => o.MaxZoomFactor, ( o, v ) => o.MaxZoomFactor = v );
        public static readonly DirectProperty<HeatmapAxis, string> TitleProperty =
            AvaloniaProperty.RegisterDirect<HeatmapAxis, string>( nameof( Title ),
            o => o.Title, ( o, v ) => o.Title = v );
        public static readonly StyledProperty<AxisTitlePosition> TitlePositionProperty =
            AvaloniaProperty.Register<HeatmapAxis, AxisTitlePosition>( nameof( TitlePosition ), AxisTitlePosition.Center );
        public static readonly StyledProperty<bool> ShowTitleProperty =
            AvaloniaProperty.Register<HeatmapAxis, bool>( nameof( ShowTitle ), true );
        public static readonly DirectProperty<HeatmapAxis, QualitativeScaleOptions> ScaleOptionsProperty =
            AvaloniaProperty.RegisterDirect<HeatmapAxis, QualitativeScaleOptions>( nameof( ScaleOptions ),
            o => o.ScaleOptions, ( o, v ) => o.ScaleOptions = v );
    }

    /// <summary>
    /// The horizontal heatmap axis, classed as the argument axis.
    /// </summary>
    public class HeatmapAxisX : HeatmapAxis
    {
        protected internal override bool ActualReverse => false;
        protected internal override AxisType AxisType => AxisType.Argument;

        internal override AxisMapping CreateMapping( Rect viewport, bool rotated )
        {
            // Maps the refined and internal visual ranges onto the viewport using the resolved
            // scale options. The rotated argument is ignored and false is passed instead.
            return new AxisXMapping( Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, false );
        }

        protected override string DefaultTitle => Localization.ControlResources.AxisXTitle;

        /// <summary>
        /// Returns the same factor for every position.
        /// </summary>
        protected internal override double GetGridFactor( ChartElementPosition position )
        {
            return 100;
        }
    }

    /// <summary>
    /// The vertical heatmap axis, classed as the value axis. It differs from HeatmapAxisX only in
    /// its mapping type, default title and grid factor.
    /// </summary>
    public class HeatmapAxisY : HeatmapAxis
    {
        protected internal override bool ActualReverse => false;
        protected internal override AxisType AxisType => AxisType.Value;

        internal override AxisMapping CreateMapping( Rect viewport, bool rotated )
        {
            return new AxisYMapping( Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, false );
        }

        protected override string DefaultTitle => Localization.ControlResources.AxisYTitle;

        /// <summary>
        /// A fixed factor, lower than the X axis's, returned for every position.
        /// </summary>
        protected internal override double GetGridFactor( ChartElementPosition position )
        {
            return 70;
        }
    }
}
