/*
 * Crosshair settings held as Avalonia styled properties, so each can be set directly, bound or
 * styled. Because the class derives from ChartElement, every change is raised as
 * ChartElementChanged and passes up to the element that holds these options in a property. The
 * class only stores values: the wrappers call GetValue and SetValue with no checks or clamping, so
 * any int, including zero or negative, is kept as given.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Charts {
    public class CrosshairOptions : ChartElement, ICrosshairOptions {
        #region Dependency properties
        /// <summary>
        /// Still registered with a white default but hidden from the property browser and from
        /// editor completion; the Obsolete message points users to styling the single-series label
        /// control instead.
        /// </summary>
        [Obsolete("This property is obsolete now. Use the style for the CrosshairSingleSeriesLabelControl.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly StyledProperty<Color> SeriesLabelTextColorProperty = AvaloniaProperty.Register<CrosshairOptions,
            Color>(nameof(SeriesLabelTextColor), Colors.White);
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly StyledProperty<bool> ShowCrosshairProperty = AvaloniaProperty.Register<CrosshairOptions, bool>(nameof(ShowCrosshair), true);
        /// <summary>
        /// The line and label switches all default to true, so every crosshair part is on until
        /// turned off.
        /// </summary>
        public static readonly StyledProperty<bool> ShowArgumentLineProperty = AvaloniaProperty.Register<CrosshairOptions, bool>(nameof(ShowArgumentLine), true);
        public static readonly StyledProperty<bool> ShowValueLineProperty = AvaloniaProperty.Register<CrosshairOptions, bool>(nameof(ShowValueLine), true);
        public static readonly StyledProperty<bool> ShowArgumentLabelProperty = AvaloniaProperty.Register<CrosshairOptions, bool>(nameof(ShowArgumentLabel), true);
        public static readonly StyledProperty<bool> ShowValueLabelProperty = AvaloniaProperty.Register<CrosshairOptions, bool>(nameof(ShowValueLabel), true);
        /// <summary>
        /// Both thicknesses are whole numbers that default to 1 and are stored without bounds.
        /// </summary>
        public static readonly StyledProperty<int> ArgumentLineThicknessProperty = AvaloniaProperty.Register<CrosshairOptions, int>(nameof(ArgumentLineThickness), 1);
        public static readonly StyledProperty<int> ValueLineThicknessProperty = AvaloniaProperty.Register<CrosshairOptions, int>(nameof(ValueLineThickness), 1);
        /// <summary>
        /// Defaults to 2.
        /// </summary>
        public static readonly StyledProperty<int> SeriesLabelIndentProperty = AvaloniaProperty.Register<CrosshairOptions, int>(nameof(SeriesLabelIndent), 2);
        /// <summary>
        /// Argument and value colors both default to HotPink, and their text colors default to
        /// White.
        /// </summary>
        public static readonly StyledProperty<Color> ArgumentColorProperty = AvaloniaProperty.Register<CrosshairOptions, Color>(nameof(ArgumentColor), Colors.HotPink);
        public static readonly StyledProperty<Color> ArgumentTextColorProperty = AvaloniaProperty.Register<CrosshairOptions, Color>(nameof(ArgumentTextColor), Colors.White);
        public static readonly StyledProperty<Color> ValueColorProperty = AvaloniaProperty.Register<CrosshairOptions, Color>(nameof(ValueColor), Colors.HotPink);
        public static readonly StyledProperty<Color> ValueTextColorProperty = AvaloniaProperty.Register<CrosshairOptions, Color>(nameof(ValueTextColor), Colors.White);
        /// <summary>
        /// Defaults to Smart.
        /// </summary>
        public static readonly StyledProperty<CrosshairSeriesLabelMode> SeriesLabelModeProperty =
            AvaloniaProperty.Register<CrosshairOptions, CrosshairSeriesLabelMode>(nameof(SeriesLabelMode), CrosshairSeriesLabelMode.Smart);
        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public static readonly StyledProperty<int> SeriesLabelShowDelayProperty = AvaloniaProperty.Register<CrosshairOptions, int>(nameof(SeriesLabelShowDelay), 0);
        /// <summary>
        /// Defaults to BySeries.
        /// </summary>
        public static readonly StyledProperty<CrosshairSeriesLabelItemSortMode> SeriesLabelItemSortModeProperty =
            AvaloniaProperty.Register<CrosshairOptions, CrosshairSeriesLabelItemSortMode>(nameof(SeriesLabelItemSortMode), CrosshairSeriesLabelItemSortMode.BySeries);
        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public static readonly StyledProperty<int> MaxPickDistanceProperty = AvaloniaProperty.Register<CrosshairOptions, int>(nameof(MaxPickDistance), 0);
        #endregion dependency properties

        #region properties
        /// <summary>
        /// This property is obsolete now. Use the style for the CrosshairSingleSeriesLabelControl.
        /// </summary>
        [Obsolete("This property is obsolete now. Use the style for the CrosshairSingleSeriesLabelControl.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color SeriesLabelTextColor { get => GetValue(SeriesLabelTextColorProperty); set => SetValue(SeriesLabelTextColorProperty, value); }
        /// <summary>
        /// Each wrapper reads the effective value, whether it comes from a local set, binding,
        /// style or the registered default. A set goes through SetValue, so it raises the property
        /// change the ChartElement base turns into ChartElementChanged.
        /// </summary>
        public bool ShowCrosshair { get => GetValue(ShowCrosshairProperty); set => SetValue(ShowCrosshairProperty, value); }
        public bool ShowArgumentLine { get => GetValue(ShowArgumentLineProperty); set => SetValue(ShowArgumentLineProperty, value); }
        public bool ShowValueLine { get => GetValue(ShowValueLineProperty); set => SetValue(ShowValueLineProperty, value); }
        public bool ShowArgumentLabel { get => GetValue(ShowArgumentLabelProperty); set => SetValue(ShowArgumentLabelProperty, value); }
        public bool ShowValueLabel { get => GetValue(ShowValueLabelProperty); set => SetValue(ShowValueLabelProperty, value); }
        public int ArgumentLineThickness { get => GetValue(ArgumentLineThicknessProperty); set => SetValue(ArgumentLineThicknessProperty, value); }
        public int ValueLineThickness { get => GetValue(ValueLineThicknessProperty); set => SetValue(ValueLineThicknessProperty, value); }
        public int SeriesLabelIndent { get => GetValue(SeriesLabelIndentProperty); set => SetValue(SeriesLabelIndentProperty, value); }
        public int SeriesLabelShowDelay { get => GetValue(SeriesLabelShowDelayProperty); set => SetValue(SeriesLabelShowDelayProperty, value); }
        public int MaxPickDistance { get => GetValue(MaxPickDistanceProperty); set => SetValue(MaxPickDistanceProperty, value); }
        public Color ArgumentColor { get => GetValue(ArgumentColorProperty); set => SetValue(ArgumentColorProperty, value); }
        public Color ArgumentTextColor { get => GetValue(ArgumentTextColorProperty); set => SetValue(ArgumentTextColorProperty, value); }
        public Color ValueColor { get => GetValue(ValueColorProperty); set => SetValue(ValueColorProperty, value); }
        public Color ValueTextColor { get => GetValue(ValueTextColorProperty); set => SetValue(ValueTextColorProperty, value); }
        public CrosshairSeriesLabelMode SeriesLabelMode { get => GetValue(SeriesLabelModeProperty); set => SetValue(SeriesLabelModeProperty, value); }
        public CrosshairSeriesLabelItemSortMode SeriesLabelItemSortMode { get => GetValue(SeriesLabelItemSortModeProperty); set => SetValue(SeriesLabelItemSortModeProperty, value); }
        #endregion properties
    }
}
