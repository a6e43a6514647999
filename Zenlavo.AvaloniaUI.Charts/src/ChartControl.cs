/*
 * Base control for the chart types: the protected constructor creates one ChartController, then
 * asks the subclass for the pane view data through CreateViewData, then builds the overlay view
 * data on top of that pane. Subclasses supply the axis lists, axis lengths and axis positions
 * through the abstract members, and route axis element changes into OnAxisXChanged or
 * OnAxisYChanged. Those handlers update the controller's axis state in one of three ways and then
 * request a redraw. Crosshair options, whether set by the user or created lazily as a default, are
 * kept in LogicalChildren.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Charts.Native;
using Svg.Skia;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// The control passes itself as the IScaleProvider to its own view data, so drawing reads
    /// DpiScale from here.
    /// </summary>
    public abstract class ChartControl : ChartTemplatedControl, IScaleProvider {

        /// <summary>
        /// Identifies the <see cref="ChartControl.ApplyDeviceScale"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<bool> ApplyDeviceScaleProperty =
            AvaloniaProperty.Register<ChartControl, bool>(
                nameof(ApplyDeviceScale));

        /// <summary>
        /// Identifies the <see cref="ChartControl.ViewData"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<ChartControl, PaneDrawingAreaViewData> ViewDataProperty =
            AvaloniaProperty.RegisterDirect<ChartControl, PaneDrawingAreaViewData>(
                nameof(ViewData),
                o => o.ViewData);

        public static readonly DirectProperty<ChartControl, OverlayDrawingAreaViewData> OverlayViewDataProperty =
            AvaloniaProperty.RegisterDirect<ChartControl, OverlayDrawingAreaViewData>(
                nameof(OverlayViewData),
                o => o.OverlayViewData);

        /// <summary>
        /// These three are assigned only in the constructor and shared by every derived chart
        /// through the protected accessors.
        /// </summary>
        readonly ChartController controller;
        readonly Native.PaneDrawingAreaViewData viewData;
        readonly Native.OverlayDrawingAreaViewData overlayViewData;
        CrosshairOptions? defaultCrosshairOptions;

        /// <summary>
        /// Identifies the <see cref="ChartControl.CrosshairOptions"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<CrosshairOptions?> CrosshairOptionsProperty =
            AvaloniaProperty.Register<ChartControl, CrosshairOptions?>(
                nameof(CrosshairOptions));
        protected internal abstract IReadOnlyList<Axis> ActualAxesX { get; }
        protected internal abstract IReadOnlyList<Axis> ActualAxesY { get; }
        protected internal ChartController Controller => controller;
        protected internal Native.PaneDrawingAreaViewData ViewData => viewData;
        protected internal OverlayDrawingAreaViewData OverlayViewData => overlayViewData;
        /// <summary>
        /// A user-set CrosshairOptions wins; otherwise the lazily created default is used.
        /// </summary>
        protected internal CrosshairOptions ActualCrosshairOptions => CrosshairOptions ?? DefaultCrosshairOptions;

        /// <summary>
        /// Gets or sets whether the physical device DPI is ignored.
        /// </summary>
        public bool ApplyDeviceScale {
            get => GetValue(ApplyDeviceScaleProperty);
            set => SetValue(ApplyDeviceScaleProperty, value);
        }

        /// <summary>
        /// Gets or sets the properties that create and customize the diagram's crosshair.
        /// </summary>
        public CrosshairOptions? CrosshairOptions {
            get => GetValue(CrosshairOptionsProperty);
            set => SetValue(CrosshairOptionsProperty, value);
        }

        static ChartControl() {
            SKSvg.CacheOriginalStream = true;
        }

        protected ChartControl() {
            controller = new ChartController(this);
            // The controller must exist before this call, because the subclass receives it and the
            // overlay below wraps the view data produced here.
            viewData = CreateViewData(Controller, this);
            overlayViewData = new OverlayDrawingAreaViewData(Controller, viewData, this);
        }
        /// <summary>
        /// Created on first read and added to LogicalChildren once; later reads return the same
        /// instance.
        /// </summary>
        CrosshairOptions DefaultCrosshairOptions {
            get {
                if (defaultCrosshairOptions == null) {
                    defaultCrosshairOptions = new CrosshairOptions();
                    LogicalChildren.Add(defaultCrosshairOptions);
                }
                return defaultCrosshairOptions;
            }
        }

        protected abstract Native.PaneDrawingAreaViewData CreateViewData(ChartController controller, IScaleProvider scaleProvider);
        protected internal abstract double GetAxisXLength(Rect viewport);
        protected internal abstract double GetAxisYLength(Rect viewport);
        protected internal abstract ChartElementPosition GetAxisXPosition(Axis axis);
        protected internal abstract ChartElementPosition GetAxisYPosition(Axis axis);

        /// <summary>
        /// With ApplyDeviceScale set the scale is fixed at 1.0; otherwise it follows the layout
        /// scale, such as 1.5 at 150% scaling.
        /// </summary>
        double IScaleProvider.DpiScale => ApplyDeviceScale ? 1.0 : LayoutHelper.GetLayoutScale(this);

        static bool IsRangeChanged(ChartElementChangedEventArgs e) => e.Sender is AxisRangeBase;

        static bool IsScaleChanged(ChartElementChangedEventArgs e) => e.Sender is ScaleOptions;
        /// <summary>
        /// The range test runs first, so a sender that is an AxisRangeBase never reaches the scale
        /// branch. Any other sender falls through to a full axis update, and every branch ends with
        /// a redraw request.
        /// </summary>
        protected void OnAxisXChanged(ChartElementChangedEventArgs e) {
            if (IsRangeChanged(e)) {
                Controller.AxesController.UpdateAxisRange(e);
                ViewData.RequestDrawing();
            } else if (IsScaleChanged(e)) {
                Controller.ResetScaleMaps();
                ViewData.RequestDrawing();
            } else {
                Controller.AxesController.UpdateAxisX(e);
                ViewData.RequestDrawing();
            }
        }

        /// <summary>
        /// Mirrors OnAxisXChanged, except that the fallback branch calls UpdateAxisY.
        /// </summary>
        protected void OnAxisYChanged(ChartElementChangedEventArgs e) {
            if (IsRangeChanged(e)) {
                Controller.AxesController.UpdateAxisRange(e);
                ViewData.RequestDrawing();
            } else if (IsScaleChanged(e)) {
                Controller.ResetScaleMaps();
                ViewData.RequestDrawing();
            } else {
                Controller.AxesController.UpdateAxisY(e);
                ViewData.RequestDrawing();
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            // The theme property is matched by name rather than by identifier, so any property
            // named ActualThemeVariant triggers a redraw.
            if (change.Property == ApplyDeviceScaleProperty || change.Property.Name == "ActualThemeVariant") {
                ViewData.RequestDrawing();
            } else if (change.Property == CrosshairOptionsProperty) {
                // The old options are detached and the new ones attached, so only the current
                // user-set options stay in the logical tree.
                if (change.OldValue is CrosshairOptions oldCrosshairOption) {
                    LogicalChildren.Remove(oldCrosshairOption);
                }
                if (change.NewValue is CrosshairOptions newCrosshairOption) {
                    LogicalChildren.Add(newCrosshairOption);
                }
            }
            base.OnPropertyChanged(change);
        }
    }
}
