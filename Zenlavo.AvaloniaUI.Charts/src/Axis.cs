/*
 * Defines the abstract chart axis, two helper classes for axis and title placement, and the
 * concrete argument axis (AxisX) and value axis (AxisY). The Axis constructor builds the per-axis
 * AxisData and two element collections, one of constant lines and one of strips. It wires their
 * item and collection changes into RaiseChartElementChanged, so changes inside an axis are
 * reported as changes of the axis itself. Scale options are resolved lazily against the scale type
 * read from Data. Each subclass supplies its range, axis type and user scale options, and chooses
 * a horizontal or vertical mapping depending on whether the chart is rotated.
 */
using System;
using System.Collections;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Collections.Pooled;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Subclasses must supply the range, the axis type, the key and the grid factor. This base
    /// class owns the shared data object, the constant-line and strip collections, and the rule
    /// that decides which scale options apply.
    /// </summary>
    public abstract class Axis : ChartElement {
        /// <summary>
        /// Read-only direct property: the collection instance is fixed per axis, but its items can
        /// change. This property object is also passed in collection-change args so listeners can
        /// tell which of the two collections changed.
        /// </summary>
        public static readonly DirectProperty<Axis, ChartElementCollection<ConstantLine>> ConstantLinesProperty =
            AvaloniaProperty.RegisterDirect<Axis, ChartElementCollection<ConstantLine>>(
                nameof(ConstantLines), o => o.ConstantLines);

        public static readonly DirectProperty<Axis, ChartElementCollection<Strip>> StripsProperty = AvaloniaProperty
            .RegisterDirect<Axis, ChartElementCollection<Strip>>(
                nameof(Strips), o => o.Strips);

        /// <summary>
        /// The setter goes through ConstantLinesSource. The same property object is handed to the
        /// constant-line collection in the constructor, together with ConstantLineTemplateProperty.
        /// </summary>
        public static readonly DirectProperty<Axis, IEnumerable> ConstantLinesSourceProperty = AvaloniaProperty
            .RegisterDirect<Axis, IEnumerable>(
                nameof(ConstantLinesSource), o => o.ConstantLinesSource, (o, v) => o.ConstantLinesSource = v);

        public static readonly DirectProperty<Axis, IEnumerable> StripsSourceProperty = AvaloniaProperty
            .RegisterDirect<Axis, IEnumerable>(
                nameof(StripsSource), o => o.StripsSource, (o, v) => o.StripsSource = v);

        public static readonly StyledProperty<bool> ShowLabelsProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(ShowLabels), true);

        public static readonly StyledProperty<bool> ShowInterlacingProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(ShowInterlacing), true);

        public static readonly StyledProperty<bool> EnableScrollingProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(EnableScrolling), true);

        public static readonly StyledProperty<bool> EnableZoomingProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(EnableZooming), true);

        /// <summary>
        /// Nullable with a null default, so an unset state can be told apart from an explicit true
        /// or false. The shown code does not interpret null itself.
        /// </summary>
        public static readonly StyledProperty<bool?> ShowMajorGridlinesProperty =
            AvaloniaProperty.Register<Axis, bool?>(
                nameof(ShowMajorGridlines), null);

        public static readonly StyledProperty<bool?> ShowMinorGridlinesProperty =
            AvaloniaProperty.Register<Axis, bool?>(
                nameof(ShowMinorGridlines), null);

        public static readonly StyledProperty<bool> ShowMajorTickmarksProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(ShowMajorTickmarks), true);

        public static readonly StyledProperty<bool> ShowMinorTickmarksProperty = AvaloniaProperty.Register<Axis, bool>(
            nameof(ShowMinorTickmarks), true);

        public static readonly StyledProperty<bool> ShowAxisLineProperty =
            AvaloniaProperty.Register<Axis, bool>(
                nameof(ShowAxisLine), true);

        public static readonly StyledProperty<Color> ColorProperty = AvaloniaProperty.Register<Axis, Color>(
            nameof(Color), Colors.Black);

        public static readonly StyledProperty<Color> InterlacingColorProperty = AvaloniaProperty.Register<Axis, Color>(
            nameof(InterlacingColor), Colors.LightGray);

        public static readonly StyledProperty<Color> MajorGridlinesColorProperty = AvaloniaProperty.Register<Axis, Color>(
            nameof(MajorGridlinesColor), Colors.Gray);

        public static readonly StyledProperty<Color> MinorGridlinesColorProperty = AvaloniaProperty.Register<Axis, Color>(
            nameof(MinorGridlinesColor), Colors.DarkGray);

        public static readonly StyledProperty<int> ElementsOffsetProperty = AvaloniaProperty.Register<Axis, int>(
            nameof(ElementsOffset), 4);

        public static readonly StyledProperty<int> ThicknessProperty = AvaloniaProperty.Register<Axis, int>(
            nameof(Thickness), 1);

        public static readonly StyledProperty<int> MinorCountProperty = AvaloniaProperty.Register<Axis, int>(
            nameof(MinorCount), 3);

        public static readonly StyledProperty<int> MajorTickmarksLengthProperty =
            AvaloniaProperty.Register<Axis, int>(
                nameof(MajorTickmarksLength), 6);

        public static readonly StyledProperty<int> MinorTickmarksLengthProperty =
            AvaloniaProperty.Register<Axis, int>(
                nameof(MinorTickmarksLength), 3);

        public static readonly StyledProperty<int> MajorGridlinesWidthProperty =
            AvaloniaProperty.Register<Axis, int>(
                nameof(MajorGridlinesWidth), 1);

        public static readonly StyledProperty<int> MinorGridlinesWidthProperty =
            AvaloniaProperty.Register<Axis, int>(
                nameof(MinorGridlinesWidth), 1);

        public static readonly StyledProperty<IDataTemplate?> ConstantLineTemplateProperty =
            AvaloniaProperty.Register<Axis, IDataTemplate?>(
                nameof(ConstantLineTemplate));

        public static readonly StyledProperty<IDataTemplate?> StripTemplateProperty =
            AvaloniaProperty.Register<Axis, IDataTemplate?>(
                nameof(StripTemplate));

        /// <summary>
        /// Created once in the constructor with this axis as its argument, and exposed read-only
        /// through Data.
        /// </summary>
        private readonly AxisData data;
        private readonly ChartElementCollection<ConstantLine> constantLines;
        private readonly ChartElementCollection<Strip> strips;

        private IEnumerable? constantLinesSource;
        private IEnumerable? stripsSource;

        /// <summary>
        /// Cache for DefaultScaleOptions. It stays null until first read and is rebuilt whenever
        /// the scale type it was built for no longer matches.
        /// </summary>
        private ScaleOptions? defaultScaleOptions;

        /// <summary>
        /// Options set by the user through the subclass's ScaleOptions property. They are ignored
        /// when their ScaleType differs from the axis's actual scale type.
        /// </summary>
        protected abstract ScaleOptions? UserScaleOptions { get; }

        protected internal abstract bool ActualReverse { get; }
        protected internal abstract double ActualMaxZoomFactor { get; }
        protected internal abstract string? ActualKey { get; }

        protected internal abstract AxisType AxisType { get; }

        protected internal abstract AxisRangeBase ActualRange { get; }

        protected internal abstract bool IsKeyProperty(AvaloniaProperty property);

        /// <summary>
        /// Grid factor for the given element position. Both shown subclasses return 70 for vertical
        /// positions and 100 otherwise.
        /// </summary>
        protected internal abstract double GetGridFactor(ChartElementPosition position);

        /// <summary>
        /// Read from the data's scale type map. When Data.ScaleTypeMap is null, this falls back to
        /// ScaleType.Numeric.
        /// </summary>
        private ScaleType ActualScaleType => Data.ScaleTypeMap?.ScaleType ?? ScaleType.Numeric;

        /// <summary>
        /// Repeated reads with an unchanged scale type return the same cached instance. If the map
        /// switches from Numeric to another type, the next read replaces the cached options with
        /// ones created for the new type.
        /// </summary>
        private ScaleOptions DefaultScaleOptions {
            get {
                if (defaultScaleOptions is null || defaultScaleOptions.ScaleType != ActualScaleType) {
                    defaultScaleOptions = ScaleOptions.Create(ActualScaleType);
                }

                return defaultScaleOptions;
            }
        }

        internal AxisData Data => data;

        /// <summary>
        /// For example, user options of type Numeric on an axis whose map reports Numeric are
        /// returned as they are. If the map reports any other type, the cached default options for
        /// that type are returned instead, and the user options are kept but not used.
        /// </summary>
        internal ScaleOptions ActualScaleOptions => UserScaleOptions is not null && UserScaleOptions.ScaleType == ActualScaleType
            ? UserScaleOptions
            : DefaultScaleOptions;

        /// <summary>
        /// Longest tickmark actually drawn. With defaults of major 6 and minor 3 and both shown,
        /// the result is 6. With only minor shown it is 3, and with neither shown it is 0. Math.Max
        /// also covers a minor length set longer than the major one.
        /// </summary>
        internal int MaxTickmarksLength => ShowMajorTickmarks
            ? (ShowMinorTickmarks ? Math.Max(MajorTickmarksLength, MinorTickmarksLength) : MajorTickmarksLength)
            : (ShowMinorTickmarks ? MinorTickmarksLength : 0);

        public ChartElementCollection<ConstantLine> ConstantLines => constantLines;
        public ChartElementCollection<Strip> Strips => strips;

        /// <summary>
        /// SetAndRaise stores the value and raises ConstantLinesSourceProperty's change
        /// notification when the value differs from the old one.
        /// </summary>
        public IEnumerable? ConstantLinesSource {
            get => constantLinesSource;
            set => SetAndRaise(ConstantLinesSourceProperty, ref constantLinesSource, value);
        }

        public IEnumerable? StripsSource {
            get => stripsSource;
            set => SetAndRaise(StripsSourceProperty, ref stripsSource, value);
        }

        public bool ShowLabels {
            get => GetValue(ShowLabelsProperty);
            set => SetValue(ShowLabelsProperty, value);
        }

        public bool EnableScrolling {
            get => GetValue(EnableScrollingProperty);
            set => SetValue(EnableScrollingProperty, value);
        }

        public bool EnableZooming {
            get => GetValue(EnableZoomingProperty);
            set => SetValue(EnableZoomingProperty, value);
        }

        public bool ShowInterlacing {
            get => GetValue(ShowInterlacingProperty);
            set => SetValue(ShowInterlacingProperty, value);
        }

        public bool? ShowMajorGridlines {
            get => GetValue(ShowMajorGridlinesProperty);
            set => SetValue(ShowMajorGridlinesProperty, value);
        }

        public bool? ShowMinorGridlines {
            get => GetValue(ShowMinorGridlinesProperty);
            set => SetValue(ShowMinorGridlinesProperty, value);
        }

        public bool ShowMajorTickmarks {
            get => GetValue(ShowMajorTickmarksProperty);
            set => SetValue(ShowMajorTickmarksProperty, value);
        }

        public bool ShowMinorTickmarks {
            get => GetValue(ShowMinorTickmarksProperty);
            set => SetValue(ShowMinorTickmarksProperty, value);
        }

        public bool ShowAxisLine {
            get => GetValue(ShowAxisLineProperty);
            set => SetValue(ShowAxisLineProperty, value);
        }

        public Color Color {
            get => GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Color InterlacingColor {
            get => GetValue(InterlacingColorProperty);
            set => SetValue(InterlacingColorProperty, value);
        }

        public Color MajorGridlinesColor {
            get => GetValue(MajorGridlinesColorProperty);
            set => SetValue(MajorGridlinesColorProperty, value);
        }

        public Color MinorGridlinesColor {
            get => GetValue(MinorGridlinesColorProperty);
            set => SetValue(MinorGridlinesColorProperty, value);
        }

        public int ElementsOffset {
            get => GetValue(ElementsOffsetProperty);
            set => SetValue(ElementsOffsetProperty, value);
        }

        public int Thickness {
            get => GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public int MinorCount {
            get => GetValue(MinorCountProperty);
            set => SetValue(MinorCountProperty, value);
        }

        public int MajorTickmarksLength {
            get => GetValue(MajorTickmarksLengthProperty);
            set => SetValue(MajorTickmarksLengthProperty, value);
        }

        public int MinorTickmarksLength {
            get => GetValue(MinorTickmarksLengthProperty);
            set => SetValue(MinorTickmarksLengthProperty, value);
        }

        public int MajorGridlinesWidth {
            get => GetValue(MajorGridlinesWidthProperty);
            set => SetValue(MajorGridlinesWidthProperty, value);
        }

        public int MinorGridlinesWidth {
            get => GetValue(MinorGridlinesWidthProperty);
            set => SetValue(MinorGridlinesWidthProperty, value);
        }

        public IDataTemplate? ConstantLineTemplate {
            get => GetValue(ConstantLineTemplateProperty);
            set => SetValue(ConstantLineTemplateProperty, value);
        }

        public IDataTemplate? StripTemplate {
            get => GetValue(StripTemplateProperty);
            set => SetValue(StripTemplateProperty, value);
        }

        /// <summary>
        /// The data object is created first, then each collection is given this axis, its source
        /// property and its template property. CollectionChanged is subscribed as an event, but
        /// OnElementChanged is assigned, so it replaces any handler already set on the collection.
        /// </summary>
        protected Axis() {
            data = new AxisData(this);
            constantLines = new ChartElementCollection<ConstantLine>(this, ConstantLinesSourceProperty, ConstantLineTemplateProperty);
            constantLines.CollectionChanged += ConstantLinesOnCollectionChanged;
            constantLines.OnElementChanged = ElementChanged;
            strips = new ChartElementCollection<Strip>(this, StripsSourceProperty, StripTemplateProperty);
            strips.CollectionChanged += StripsOnCollectionChanged;
            strips.OnElementChanged = ElementChanged;
        }

        /// <summary>
        /// Passes the args through e.AddElement(this) before raising, so the notification forwarded
        /// to the axis's listeners includes this axis as well as the changed child element.
        /// </summary>
        private void ElementChanged(ChartElementChangedEventArgs e) => RaiseChartElementChanged(e.AddElement(this));

        /// <summary>
        /// Raises the chart-level change first, tagged with ConstantLinesProperty, and then updates
        /// the logical tree with the same collection-change args.
        /// </summary>
        private void ConstantLinesOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            RaiseChartElementChanged(new ChartElementCollectionChangedEventArgs(this, e, ConstantLinesProperty));
            UpdateLogicalTree(e);
        }

        /// <summary>
        /// Same sequence as for constant lines, but tagged with StripsProperty so listeners can
        /// tell the two collections apart.
        /// </summary>
        private void StripsOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            RaiseChartElementChanged(new ChartElementCollectionChangedEventArgs(this, e, StripsProperty));
            UpdateLogicalTree(e);
        }
    }

    /// <summary>
    /// Any AxisPosition value other than Near or Far throws ArgumentOutOfRangeException in both
    /// conversions.
    /// </summary>
    internal static class AxisPositionExtensions {
        public static ChartElementPosition ToVertical(this AxisPosition position) => position switch {
            AxisPosition.Near => ChartElementPosition.Bottom,
            AxisPosition.Far => ChartElementPosition.Top,
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Horizontal counterpart of ToVertical: Near maps to Left and Far maps to Right.
        /// </summary>
        public static ChartElementPosition ToHorizontal(this AxisPosition position) => position switch {
            AxisPosition.Near => ChartElementPosition.Left,
            AxisPosition.Far => ChartElementPosition.Right,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    internal static class AxisTitlePositionExtensions {
        /// <summary>
        /// True for every title position except WithLabels.
        /// </summary>
        public static bool IsOutside(this AxisTitlePosition position) => position != AxisTitlePosition.WithLabels;

        /// <summary>
        /// Start coordinate of a title of the given size inside the span from offset to offset +
        /// availableSize; invert swaps the Near and Far ends. For example, with offset 10,
        /// availableSize 100 and size 20: Near gives 10 (90 when inverted), Center gives 50, and
        /// Far gives 90 (10 when inverted).
        /// </summary>
        public static double GetAnchor(this AxisTitlePosition position, double offset, double availableSize,
            double size, bool invert) => position switch {
                AxisTitlePosition.Near => invert ? offset + availableSize - size : offset,
                AxisTitlePosition.Center => offset + 0.5 * (availableSize - size),
                AxisTitlePosition.Far => invert ? offset : offset + availableSize - size,
                _ => throw new ArgumentOutOfRangeException(nameof(position), position, null)
            };
    }

    /// <summary>
    /// Argument axis: AxisType is Argument, and it accepts scale options of any ScaleOptions type.
    /// </summary>
    public class AxisX : CartesianAxis {
        public static readonly DirectProperty<AxisX, ScaleOptions?> ScaleOptionsProperty = AvaloniaProperty
            .RegisterDirect<AxisX, ScaleOptions?>(
                nameof(ScaleOptions), o => o.ScaleOptions, (o, v) => o.ScaleOptions = v);

        public static readonly DirectProperty<AxisX, AxisXRange?> RangeProperty =
            AvaloniaProperty.RegisterDirect<AxisX, AxisXRange?>(
                nameof(Range), o => o.Range, (o, v) => o.Range = v);

        /// <summary>
        /// Fallback range, built on the first read of ActualRange while Range is null and reused on
        /// every later read.
        /// </summary>
        private readonly Lazy<AxisXRange> defaultRange = new(() => new AxisXRange());

        private AxisXRange? range;

        private ScaleOptions? scaleOptions;

        protected override ScaleOptions? UserScaleOptions => ScaleOptions;

        protected override string DefaultTitle => ControlResources.DefaultAxisXTitle;

        protected internal override AxisType AxisType => AxisType.Argument;

        /// <summary>
        /// The user's Range when it is set; otherwise the lazily built default range.
        /// </summary>
        protected internal override AxisRangeBase ActualRange => Range ?? defaultRange.Value;

        /// <summary>
        /// Marked as the XAML content property, so a range element written directly inside an AxisX
        /// in markup is assigned to Range.
        /// </summary>
        [Avalonia.Metadata.Content]
        public AxisXRange? Range {
            get => range;
            set => SetAndRaise(RangeProperty, ref range, value);
        }

        /// <summary>
        /// Becomes ActualScaleOptions only when its ScaleType equals the axis's actual scale type.
        /// </summary>
        public ScaleOptions? ScaleOptions {
            get => scaleOptions;
            set => SetAndRaise(ScaleOptionsProperty, ref scaleOptions, value);
        }

        protected internal override double GetGridFactor(ChartElementPosition position) => position.IsVertical() ? 70 : 100;

        /// <summary>
        /// With rotated false, an argument axis gets an AxisXMapping; a rotated chart swaps it to
        /// AxisYMapping. Both are built from the same refined and internal visual ranges, the
        /// resolved scale options, the viewport and Reverse.
        /// </summary>
        internal override AxisMapping CreateMapping(Rect viewport, bool rotated) => rotated
            ? new AxisYMapping(Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, Reverse)
            : new AxisXMapping(Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, Reverse);
    }

    /// <summary>
    /// Value axis: AxisType is Value, and its user scale options are typed as NumericScaleOptions.
    /// </summary>
    public class AxisY : CartesianAxis {
        public static readonly DirectProperty<AxisY, NumericScaleOptions?> ScaleOptionsProperty = AvaloniaProperty
            .RegisterDirect<AxisY, NumericScaleOptions?>(
                nameof(ScaleOptions), o => o.ScaleOptions, (o, v) => o.ScaleOptions = v);

        public static readonly DirectProperty<AxisY, AxisYRange?> RangeProperty =
            AvaloniaProperty.RegisterDirect<AxisY, AxisYRange?>(
            nameof(Range), o => o.Range, (o, v) => o.Range = v);

        /// <summary>
        /// Fallback range, built only when ActualRange is read with Range unset, and then reused.
        /// </summary>
        private readonly Lazy<AxisYRange> defaultRange = new(() => new AxisYRange());

        private AxisYRange? range;

        private NumericScaleOptions? scaleOptions;

        protected override ScaleOptions? UserScaleOptions => ScaleOptions;

        protected override string DefaultTitle => ControlResources.DefaultAxisYTitle;

        protected internal override AxisType AxisType => AxisType.Value;

        protected internal override AxisRangeBase ActualRange => Range ?? defaultRange.Value;

        [Avalonia.Metadata.Content]
        public AxisYRange? Range {
            get => range;
            set => SetAndRaise(RangeProperty, ref range, value);
        }

        /// <summary>
        /// Like AxisX, these options are used only when their ScaleType matches the actual scale
        /// type; otherwise the cached default options apply.
        /// </summary>
        public NumericScaleOptions? ScaleOptions {
            get => scaleOptions;
            set => SetAndRaise(ScaleOptionsProperty, ref scaleOptions, value);
        }

        protected internal override double GetGridFactor(ChartElementPosition position) => position.IsVertical() ? 70 : 100;

        /// <summary>
        /// Mirror of AxisX.CreateMapping: a value axis gets an AxisYMapping unless the chart is
        /// rotated, in which case it gets an AxisXMapping.
        /// </summary>
        internal override AxisMapping CreateMapping(Rect viewport, bool rotated) => rotated
            ? new AxisXMapping(Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, Reverse)
            : new AxisYMapping(Data.RefinedVisualRange, Data.InternalVisualRange, ActualScaleOptions, viewport, Reverse);
    }
}
