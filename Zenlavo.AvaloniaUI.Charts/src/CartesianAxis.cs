/*
 * Holds the settings shared by cartesian chart axes: reverse direction, zoom limit, key, title and
 * placement. The Actual* overrides pass these settings on to the axis base types. Reverse, zoom
 * limit, title, key and position are kept in fields and raised through direct properties. Title
 * placement and visibility are styled properties, so styles can set them. The title read through
 * INamedAxis is formatted with the index assigned through IIndexedChartElement.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class CartesianAxis : LinearAxis, INamedAxis, IIndexedChartElement
    {
        /// <summary>
        /// Default zoom limit for new axes. HeatmapAxis also uses it to seed its own field, so both
        /// axis kinds start from the same limit.
        /// </summary>
        internal const double DefaultMaxZoomFactor = 10000;
        /// <summary>
        /// Starts as an empty string, not null. ActualKey still maps a null Key to an empty string.
        /// </summary>
        string key = string.Empty;
        bool reverse;
        double maxZoomFactor = DefaultMaxZoomFactor;
        string title;
        AxisPosition position;
        protected abstract string DefaultTitle { get; }
        protected internal override bool ActualReverse => Reverse;
        protected internal override double ActualMaxZoomFactor => MaxZoomFactor;
        /// <summary>
        /// Key can be null after assignment. The base always receives a non-null string through
        /// ActualKey.
        /// </summary>
        protected internal override string ActualKey => Key ?? string.Empty;

        public bool Reverse { get => reverse; set => SetAndRaise(ReverseProperty, ref reverse, value); }
        public AxisTitlePosition TitlePosition { get => GetValue(TitlePositionProperty); set => SetValue(TitlePositionProperty, value); }
        public bool ShowTitle { get => GetValue(ShowTitleProperty); set => SetValue(ShowTitleProperty, value); }
        public AxisPosition Position { get => position; set => SetAndRaise(PositionProperty, ref position, value); }
        public double MaxZoomFactor { get => maxZoomFactor; set => SetAndRaise(MaxZoomFactorProperty, ref maxZoomFactor, value); }
        public string Title { get => title; set => SetAndRaise(TitleProperty, ref title, value); }
        public string Key { get => key; set => SetAndRaise(KeyProperty, ref key, value); }
        int IIndexedChartElement.Index { get; set; }

        string INamedAxis.Title
        {
            // A non-empty Title is used as a composite format string with the index as argument
            // zero, so "Y {0}" on index 2 reads "Y 2". A null or empty Title is returned
            // unchanged.
            get { return !string.IsNullOrEmpty(Title) ? string.Format(Title, ((IIndexedChartElement)this).Index) : Title; }
        }

        protected CartesianAxis()
        {
            // The abstract DefaultTitle is called from the base constructor, so the derived
            // override runs before any derived constructor body and must not rely on state set
            // there.
            title = DefaultTitle;
        }

        /// <summary>
        /// Only Key counts as the key property. HeatmapAxis and PolarAxisX report no key property
        /// at all.
        /// </summary>
        protected internal override bool IsKeyProperty(AvaloniaProperty property)
        {
            return property == KeyProperty;
        }

        /// <summary>
        /// Each direct registration wires the property to the field-backed accessors above. Setting
        /// the value through the property system therefore goes through the same SetAndRaise path
        /// as the CLR setter.
        /// </summary>
        public static readonly DirectProperty<CartesianAxis, AxisPosition> PositionProperty =
            AvaloniaProperty.RegisterDirect<CartesianAxis, AxisPosition>(nameof(Position),
            o => o.Position, (o, v) => o.Position = v, AxisPosition.Near, BindingMode.OneWay);
        public static readonly DirectProperty<CartesianAxis, double> MaxZoomFactorProperty =
            AvaloniaProperty.RegisterDirect<CartesianAxis, double>(nameof(MaxZoomFactor),
            o => o.MaxZoomFactor, (o, v) => o.MaxZoomFactor = v, 0.0, BindingMode.OneWay);
        public static readonly DirectProperty<CartesianAxis, string> TitleProperty =
            AvaloniaProperty.RegisterDirect<CartesianAxis, string>(nameof(Title),
            o => o.Title, (o, v) => o.Title = v, default, BindingMode.OneWay);
        public static readonly DirectProperty<CartesianAxis, string> KeyProperty =
            AvaloniaProperty.RegisterDirect<CartesianAxis, string>(nameof(Key),
            o => o.Key, (o, v) => o.Key = v, default, BindingMode.OneWay);
        public static readonly DirectProperty<CartesianAxis, bool> ReverseProperty =
            AvaloniaProperty.RegisterDirect<CartesianAxis, bool>(nameof(Reverse),
            o => o.Reverse, (o, v) => o.Reverse = v, false, BindingMode.OneWay);
        /// <summary>
        /// Styled properties are stored by the property system rather than in fields, so styles and
        /// themes can supply them.
        /// </summary>
        public static readonly StyledProperty<AxisTitlePosition> TitlePositionProperty =
            AvaloniaProperty.Register<CartesianAxis, AxisTitlePosition>(nameof(TitlePosition), AxisTitlePosition.Center);
        public static readonly StyledProperty<bool> ShowTitleProperty =
            AvaloniaProperty.Register<CartesianAxis, bool>(nameof(ShowTitle), true);
    }
}
