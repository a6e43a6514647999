/*
 * Base chart element for a series. It holds a data adapter, the keys of the X axis, Y axis and
 * drawing area it belongs to, a display name and a visibility flag. When the adapter is replaced,
 * the series moves its DataChanged subscription from the old adapter to the new one. It then
 * re-raises each data change as a chart element change carrying this series. Subclasses supply the
 * view that draws it.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class Series : ChartElement, IIndexedChartElement
    {
        #region Dependency properties

        public static readonly DirectProperty<Series, ISeriesDataAdapter?> DataAdapterProperty =
            AvaloniaProperty.RegisterDirect<Series, ISeriesDataAdapter?>(nameof(DataAdapter), o => o.DataAdapter,
                (o, v) => o.DataAdapter = v);

        public static readonly DirectProperty<Series, string?> AxisXKeyProperty =
            AvaloniaProperty.RegisterDirect<Series, string?>(nameof(AxisXKey), o => o.AxisXKey, (o, v) => o.AxisXKey = v);

        public static readonly DirectProperty<Series, string?> AxisYKeyProperty =
            AvaloniaProperty.RegisterDirect<Series, string?>(nameof(AxisYKey), o => o.AxisYKey, (o, v) => o.AxisYKey = v);

        public static readonly DirectProperty<Series, string?> DrawingAreaKeyProperty =
            AvaloniaProperty.RegisterDirect<Series, string?>(nameof(DrawingAreaKey), o => o.DrawingAreaKey, (o, v) => o.DrawingAreaKey = v);

        public static readonly DirectProperty<Series, string?> SeriesNameProperty =
            AvaloniaProperty.RegisterDirect<Series, string?>(nameof(SeriesName), o => o.SeriesName, (o, v) => o.SeriesName = v);

        public static readonly DirectProperty<Series, bool> VisibleProperty =
            AvaloniaProperty.RegisterDirect<Series, bool>(nameof(Visible), o => o.Visible, (o, v) => o.Visible = v);

        #endregion Dependency properties

        #region Fields

        /// <summary>
        /// A new series starts visible, with empty axis and drawing-area keys and the localized
        /// default name.
        /// </summary>
        bool visible = true;
        string axisXKey = string.Empty;
        string axisYKey = string.Empty;
        string drawingAreaKey = string.Empty;
        string seriesName = ControlResources.DefaultSeriesName;
        ISeriesDataAdapter? dataAdapter;

        #endregion Fields

        /// <summary>
        /// Built anew on each read from the current three keys.
        /// </summary>
        internal SeriesGroupKey SeriesGroupKey => new(AxisXKey, AxisYKey, DrawingAreaKey);
        /// <summary>
        /// Formats SeriesName with the element index as item {0}: "Series {0}" at index 2 gives
        /// "Series 2". A null or empty name gives an empty string. Braces that do not form a valid
        /// format item make string.Format throw FormatException.
        /// </summary>
        internal string ActualSeriesName => string.IsNullOrEmpty(SeriesName) ? string.Empty : string.Format(SeriesName, ((IIndexedChartElement)this).Index);

        protected internal abstract SeriesViewBase ActualView { get; }
        protected internal abstract AvaloniaProperty ActualViewProperty { get; }

        public bool Visible
        {
            get => visible;
            set => SetAndRaise(VisibleProperty, ref visible, value);
        }

        public string? AxisXKey
        {
            get => axisXKey;
            set => SetAndRaise(AxisXKeyProperty, ref axisXKey, value);
        }

        public string? AxisYKey
        {
            get => axisYKey;
            set => SetAndRaise(AxisYKeyProperty, ref axisYKey, value);
        }

        public string? DrawingAreaKey
        {
            get => drawingAreaKey;
            set => SetAndRaise(DrawingAreaKeyProperty, ref drawingAreaKey, value);
        }

        public string? SeriesName
        {
            get => seriesName;
            set => SetAndRaise(SeriesNameProperty, ref seriesName, value);
        }

        public ISeriesDataAdapter? DataAdapter
        {
            get => dataAdapter;
            set => SetAndRaise(DataAdapterProperty, ref dataAdapter, value);
        }

        /// <summary>
        /// Explicit interface member, set from outside through IIndexedChartElement and read by
        /// ActualSeriesName.
        /// </summary>
        int IIndexedChartElement.Index { get; set; }

        /// <summary>
        /// Wraps the adapter's event args in SeriesDataChangedEventArgs with this series as the
        /// source.
        /// </summary>
        void OnDataChanged(object? sender, SeriesDataAdapterDataChangedEventArgs e) => 
            RaiseChartElementChanged(new SeriesDataChangedEventArgs(this, e));

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // By the time this runs, SetAndRaise has already stored the new adapter in
            // dataAdapter. Unsubscribing the old adapter stops it from raising changes for this
            // series and from keeping it referenced. SetAndRaise skips equal values, so assigning
            // the same adapter again does not subscribe twice.
            if (e.Property == DataAdapterProperty)
            {
                if (e.OldValue is ISeriesDataAdapter oldDataAdapter)
                    oldDataAdapter.DataChanged -= OnDataChanged;
                if (dataAdapter != null)
                    dataAdapter.DataChanged += OnDataChanged;
            }
        }
    }
}
