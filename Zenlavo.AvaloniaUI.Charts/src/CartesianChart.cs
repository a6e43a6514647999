using Avalonia;
using Avalonia.Layout;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Charts.Native;
using System.Collections;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Avalonia.Metadata;
using System;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using System.Collections.Specialized;
using Avalonia.Controls;
using Avalonia.Data;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents a chart that contains Cartesian diagrams. Displays a cartesian diagram in which each data point is located using two coordinates.
    /// </summary>
    /// <example>
    /// 
    /// <code lang="xml"><![CDATA[
    /// <cc:ChartControl>
    ///   <cc:ChartControl.Content>
    ///     <cc:CartesianChart>
    ///       <cc:CartesianChart.Series>
    ///         <cc:LineSeries>
    ///           <cc:LineSeries.Data>
    ///             <cc:ChartData>
    ///               <cc:ChartDataPoint Value="10" Argument="Alice" />
    ///               <cc:ChartDataPoint Value="20" Argument="Bob" />
    ///             </cc:ChartData>
    ///           </cc:LineSeries.Data>
    ///         </cc:LineSeries>
    ///       </cc:CartesianChart.Series>
    ///     </cc:CartesianChart>
    ///   </cc:ChartControl.Content>
    /// </cc:ChartControl>
    /// ]]></code>
    /// 
    /// <para>This is how the chart produced by the code might look like:</para>
    /// <para><img src="../../Classes/Zenlavo.AvaloniaUI.Controls.Charts/CartesianChart.png" /></para>
    /// </example>
    public class CartesianChart : ChartControl {

        readonly CartesianSeriesCollection series;
        readonly ChartElementCollection<AxisX> axesX;
        readonly ChartElementCollection<AxisY> axesY;
        bool swapAxes;
        IEnumerable? seriesSource;
        IEnumerable? axesXSource;
        IEnumerable? axesYSource;
        AxisX? defaultAxisX;
        AxisY? defaultAxisY;
        MouseButton scrollMouseButton = MouseButton.Left | MouseButton.Middle | MouseButton.Right;

        /// <summary>
        /// Identifies the <see cref="CartesianChart.Series"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, CartesianSeriesCollection> SeriesProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, CartesianSeriesCollection>(
                nameof(Series),
                o => o.Series);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxesX"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, ChartElementCollection<AxisX>> AxesXProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, ChartElementCollection<AxisX>>(
                nameof(AxesX),
                o => o.AxesX);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxesY"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, ChartElementCollection<AxisY>> AxesYProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, ChartElementCollection<AxisY>>(
                nameof(AxesY),
                o => o.AxesY);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.SeriesSource"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, IEnumerable?> SeriesSourceProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, IEnumerable?>(
                nameof(SeriesSource),
                o => o.SeriesSource, (o, v) => o.SeriesSource = v);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxesXSource"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, IEnumerable?> AxesXSourceProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, IEnumerable?>(
                nameof(AxesXSource),
                o => o.AxesXSource, (o, v) => o.AxesXSource = v);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxesYSource"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, IEnumerable?> AxesYSourceProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, IEnumerable?>(
                nameof(AxesYSource),
                o => o.AxesYSource, (o, v) => o.AxesYSource = v);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.ScrollMouseButton"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, MouseButton> ScrollMouseButtonProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, MouseButton>(
                nameof(ScrollMouseButton),
                o => o.ScrollMouseButton);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.SwapAxes"/> dependency property.
        /// </summary>
        public static readonly DirectProperty<CartesianChart, bool> SwapAxesProperty =
            AvaloniaProperty.RegisterDirect<CartesianChart, bool>(
                nameof(SwapAxes),
                o => o.SwapAxes, (o, v) => o.SwapAxes = v);

        /// <summary>
        /// Identifies the <see cref="CartesianChart.SeriesTemplate"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate?> SeriesTemplateProperty =
            AvaloniaProperty.Register<CartesianChart, IDataTemplate?>(nameof(SeriesTemplate));

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxisXTemplate"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate?> AxisXTemplateProperty =
            AvaloniaProperty.Register<CartesianChart, IDataTemplate?>(nameof(AxisXTemplate));

        /// <summary>
        /// Identifies the <see cref="CartesianChart.AxisYTemplate"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate?> AxisYTemplateProperty =
            AvaloniaProperty.Register<CartesianChart, IDataTemplate?>(nameof(AxisYTemplate));

        /// <summary>
        /// Identifies the <see cref="CartesianChart.DiagramMargin"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<Thickness> DiagramMarginProperty =
            AvaloniaProperty.Register<CartesianChart, Thickness>(nameof(DiagramMargin));

        /// <summary>
        /// Created on first use and added to the logical tree once, so it inherits styles and
        /// resources like any axis the user declares.
        /// </summary>
        AxisX DefaultAxisX {
            get {
                if (defaultAxisX == null) {
                    defaultAxisX = new AxisX() { Title = ControlResources.AxisXTitle };
                    LogicalChildren.Add(defaultAxisX);
                }
                return defaultAxisX;
            }
        }

        AxisY DefaultAxisY {
            get {
                if (defaultAxisY == null) {
                    defaultAxisY = new AxisY() { Title = ControlResources.AxisYTitle };
                    LogicalChildren.Add(defaultAxisY);
                }
                return defaultAxisY;
            }
        }

        Zenlavo.AvaloniaUI.Charts.Native.CartesianDrawingAreaViewData CartesianViewData => (CartesianDrawingAreaViewData)ViewData;

        /// <summary>
        /// The default axis stands in only while AxesX is empty; as soon as one axis is added, the
        /// default is no longer returned, though it stays in the logical tree.
        /// </summary>
        protected internal override IReadOnlyList<Axis> ActualAxesX => AxesX.Count > 0 ? AxesX : new AxisX[] { DefaultAxisX };
        protected internal override IReadOnlyList<Axis> ActualAxesY => AxesY.Count > 0 ? AxesY : new AxisY[] { DefaultAxisY };

        /// <summary>
        /// Gets the collection of the series that are displayed within a diagram.
        /// </summary>
        [Content]
        public CartesianSeriesCollection Series => series;

        /// <summary>
        /// Gets the collection of AxisX objects, defining the diagram's x-axes.
        /// </summary>
        public ChartElementCollection<AxisX> AxesX => axesX;

        /// <summary>
        /// Gets the collection of AxisY objects, defining the diagram's y-axes.
        /// </summary>
        public ChartElementCollection<AxisY> AxesY => axesY;

        /// <summary>
        /// Gets or sets a collection that is used to generate the content of the series within a diagram.
        /// </summary>
        public IEnumerable? SeriesSource {
            get => seriesSource;
            set {
                SetAndRaise(SeriesSourceProperty, ref seriesSource, value);
            }
        }

        /// <summary>
        /// Gets or sets a collection that is used to generate the content of the X axes.
        /// </summary>
        public IEnumerable? AxesXSource {
            get => axesXSource;
            set {
                SetAndRaise(AxesXSourceProperty, ref axesXSource, value);
            }
        }

        /// <summary>
        /// Gets or sets a collection that is used to generate the content of the Y axes.
        /// </summary>
        public IEnumerable? AxesYSource {
            get => axesYSource;
            set
            {
                SetAndRaise(AxesYSourceProperty, ref axesYSource, value);
            }
        }

        /// <summary>
        /// Gets or sets the template that is used to display the series within a diagram.
        /// </summary>
        public IDataTemplate? SeriesTemplate {
            get => GetValue(SeriesTemplateProperty);
            set => SetValue(SeriesTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the template that is used to display the X axes. 
        /// </summary>
        public IDataTemplate? AxisXTemplate {
            get => GetValue(AxisXTemplateProperty);
            set => SetValue(AxisXTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the template that is used to display the Y axes.
        /// </summary>
        public IDataTemplate? AxisYTemplate {
            get => GetValue(AxisYTemplateProperty);
            set => SetValue(AxisYTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the mouse buttons that can be used to scroll and zoom a Cartesian diagram interactively.
        /// </summary>
        public MouseButton ScrollMouseButton {
            get => scrollMouseButton;
            set {
                SetAndRaise(ScrollMouseButtonProperty, ref scrollMouseButton, value);
            }
        }

        /// <summary>
        /// Gets or sets the padding within the actual diagram area.
        /// </summary>
        public Thickness DiagramMargin {
            get => GetValue(DiagramMarginProperty);
            set => SetValue(DiagramMarginProperty, value);
        }

        /// <summary>
        /// Specifies whether to swap the X and Y axes.
        /// </summary>
        public bool SwapAxes {
            get => swapAxes;
            set {
                SetAndRaise(SwapAxesProperty, ref swapAxes, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CartesianChart"/> class.
        /// </summary>
        public CartesianChart() {
            // The series collection goes through the series controller and the source and template
            // properties, so items produced from SeriesSource and SeriesTemplate land here too.
            series = new CartesianSeriesCollection(Controller.SeriesController, this, SeriesSourceProperty, SeriesTemplateProperty);
            series.CollectionChanged += (_, args) => UpdateLogicalTree(args);

            axesX = new ChartElementCollection<AxisX>(this, AxesXSourceProperty, AxisXTemplateProperty);
            axesY = new ChartElementCollection<AxisY>(this, AxesYSourceProperty, AxisYTemplateProperty);

            axesX.CollectionChanged += AxesXCollectionChanged;
            // Changes inside an axis (range, scale options, other settings) arrive through
            // OnElementChanged, while adding or removing axes arrives through CollectionChanged.
            axesX.OnElementChanged = OnAxisXChanged;

            axesY.CollectionChanged += AxesYOnCollectionChanged;
            axesY.OnElementChanged = OnAxisYChanged;
        }

        /// <summary>
        /// The axes controller is refreshed before the logical tree is touched, so the layouts
        /// match the new set of axes.
        /// </summary>
        void AxesXCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            Controller.AxesController.UpdateAxesX(this);
            UpdateLogicalTree(e);
        }

        void AxesYOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            Controller.AxesController.UpdateAxesY(this);
            UpdateLogicalTree(e);
        }

        /// <summary>
        /// Called from the base constructor, before this class's fields are assigned, so the
        /// properties read here still hold their defaults; later changes reach the view data
        /// through OnPropertyChanged.
        /// </summary>
        protected override PaneDrawingAreaViewData CreateViewData(ChartController controller, IScaleProvider scaleProvider) {
            return new CartesianDrawingAreaViewData(controller, scaleProvider) {
                ScrollMouseButtons = ScrollMouseButton,
                DiagramMargin = DiagramMargin
            };
        }

        /// <summary>
        /// Gets the actual Axis X length.
        /// </summary>
        /// <param name="viewport">View port.</param>
        /// <returns></returns>
        protected internal override double GetAxisXLength(Rect viewport) => !SwapAxes ? viewport.Width : viewport.Height;

        /// <summary>
        /// Gets the actual Axis Y length.
        /// </summary>
        /// <param name="viewport">View port.</param>
        /// <returns></returns>
        protected internal override double GetAxisYLength(Rect viewport) => !SwapAxes ? viewport.Height : viewport.Width;

        /// <summary>
        /// Gets the position of the specified Axis X element.
        /// </summary>
        /// <param name="axis">Axis X element.</param>
        /// <returns></returns>
        protected internal override ChartElementPosition GetAxisXPosition(Axis axis) {
            // The X axis position is flipped between the vertical and horizontal forms depending
            // on SwapAxes, and GetAxisYPosition below does the reverse, so the two axes always sit
            // on different sides.
            return !SwapAxes ? ((CartesianAxis)axis).Position.ToVertical() : ((CartesianAxis)axis).Position.ToHorizontal();
        }

        /// <summary>
        /// Gets the position of the specified Axis Y element.
        /// </summary>
        /// <param name="axis"> Axis Y element.</param>
        /// <returns></returns>
        protected internal override ChartElementPosition GetAxisYPosition(Axis axis) {
            return !SwapAxes ? ((CartesianAxis)axis).Position.ToHorizontal() : ((CartesianAxis)axis).Position.ToVertical();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            if (change.Property == ScrollMouseButtonProperty) {
                CartesianViewData.ScrollMouseButtons = ScrollMouseButton;
            }
            if (change.Property == DiagramMarginProperty) {
                CartesianViewData.DiagramMargin = DiagramMargin;
            }
            // Swapping changes every axis length and position, so both X and Y axes are rebuilt
            // before the redraw.
            if (change.Property == SwapAxesProperty) {
                Controller.AxesController.UpdateAxesX(this);
                Controller.AxesController.UpdateAxesY(this);
                ViewData.RequestDrawing();
            }
            base.OnPropertyChanged(change);
        }

        /// <summary>
        /// Zooms the specified axes.
        /// </summary>
        /// <param name="delta">Distance to scroll.</param>
        /// <param name="axes">Axes of zooming.</param>
        public void Zoom(double delta, IEnumerable<Axis>? axes = null) {
            // A null axes list passes a null axis, which the view data treats as the whole
            // diagram; an empty list zooms nothing.
            if (axes != null)
                foreach (var axis in axes)
                    CartesianViewData.Zoom(delta, axis);
            else
                CartesianViewData.Zoom(delta, (Axis?)null);
        }

        /// <summary>
        /// Scrolls the specified axes.
        /// </summary>
        /// <param name="deltaX">Horizontal scroll distance.</param>
        /// <param name="deltaY">Vertical scroll distance.</param>
        /// <param name="axes">Axes of scrolling.</param>
        public void Scroll(double deltaX, double deltaY, IEnumerable<Axis>? axes = null) {
            // Same rule as Zoom: null scrolls with a null axis, while an empty sequence does
            // nothing.
            if (axes != null)
                foreach (var axis in axes)
                    CartesianViewData.Scroll(axis, deltaX, deltaY);
            else
                CartesianViewData.Scroll(null, deltaX, deltaY);
        }

        /// <summary>
        /// Resets the zoom.
        /// </summary>
        public void ResetZoom() {
            CartesianViewData.ResetZoom();
        }

        /// <summary>
        /// Shows the Crosshair if it is active.
        /// </summary>
        /// <param name="position">Mouse position.</param>
        public void ShowCrosshair(Point position) {
            // The point is shifted into content coordinates by removing the left and top padding
            // and border; for example, (100, 50) with padding 10 and border 1 becomes (89, 39).
            CartesianViewData.UpdateCrosshair(true, new Point(position.X - this.Padding.Left - this.BorderThickness.Left, position.Y - this.Padding.Top - this.BorderThickness.Top));
        }

        /// <summary>
        /// Hides the Crosshair if it is active.
        /// </summary>
        public void HideCrosshair() {
            CartesianViewData.UpdateCrosshair(false);
        }

        /// <summary>
        /// Converts the specified screen point form pixels to diagram units.
        /// </summary>
        /// <param name="position">Screen point position.</param>
        public CartesianDiagramCoordinates ScreenPointToDiagramPoint(Point position) {
            // TranslatePoint returns null when the two visuals share no common ancestor, for
            // example before the drawing area is attached; in that case the empty coordinates are
            // returned.
            var diagramPosition = this.TranslatePoint(position, (Visual)ViewData.DrawingArea!);
            if (diagramPosition is Point point) {
                Dictionary<AxisX, object?> xs = new Dictionary<AxisX, object?>();
                foreach (var layout in Controller.AxesController.GetAxesXLayouts()) {
                    var axis = (AxisX)layout.Axis;
                    var axisXValue = GetAxisValue(axis, layout, point.X);
                    // Axes with no mapping or no scale map are left out of the result, so a caller
                    // may find some axes missing.
                    if (axisXValue != null)
                        xs.Add(axis, axisXValue);
                }

                Dictionary<AxisY, object?> ys = new Dictionary<AxisY, object?>();
                foreach (var layout in Controller.AxesController.GetAxesYLayouts()) {
                    var axis = (AxisY)layout.Axis;
                    var axisYValue = GetAxisValue(axis, layout, point.Y);
                    if (axisYValue != null)
                        ys.Add(axis, axisYValue);
                }

                // Values are still computed for points outside the viewport; the last argument
                // only records whether the point lay inside it.
                return new CartesianDiagramCoordinates(xs, ys, ViewData.Viewport.Contains(point));
            }
            return new CartesianDiagramCoordinates();
        }

        /// <summary>
        /// Converts the specified diagram Axis Coordinates point to screen units.
        /// </summary>
        /// <param name="axisXCoordinate"> Axis X Coordinates point.</param>
        /// <param name="axisYCoordinate"> Axis Y Coordinates point.</param>
        public Point? DiagramPointToScreenPoint(AxisXCoordinate axisXCoordinate, AxisYCoordinate axisYCoordinate) {
            // Turns a native value into a pixel position along the axis; it returns null when the
            // value cannot be refined or the layout has no mapping yet.
            double? DiagramToScreen(AxisLayout layout, object value) {
                var refinedValue = layout.Axis.Data.ScaleTypeMap?.GetRefinedValue(value);
                var mapping = CartesianViewData.GetMapping(layout);
                if (!refinedValue.HasValue || mapping == null)
                    return null;

                return mapping.RefinedToScreen(refinedValue.Value, false);
            }

            var axisXLayout = Controller.AxesController.GetAxisLayout(axisXCoordinate.Axis);
            var axisYLayout = Controller.AxesController.GetAxisLayout(axisYCoordinate.Axis);

            // Both axes need a layout, which only axes in use by the chart have; otherwise the
            // result is null.
            if (axisXLayout is not null && axisYLayout is not null) {
                var xScreen = DiagramToScreen(axisXLayout, axisXCoordinate.Value);
                var yScreen = DiagramToScreen(axisYLayout, axisYCoordinate.Value);

                if (xScreen.HasValue && yScreen.HasValue) {
                    // The mapping produces drawing-area coordinates, so the point is translated
                    // back into this control's coordinates, the reverse of
                    // ScreenPointToDiagramPoint.
                    return ((Visual)ViewData.DrawingArea!).TranslatePoint(new Point(xScreen.Value, yScreen.Value), this);
                }
            }
            return null;
        }

        object? GetAxisValue(CartesianAxis axis, AxisLayout layout, double mousePosition) {
            var mapping = CartesianViewData.GetMapping(layout);
            if (mapping is not null) {
                var refinedMousePosition = mapping.ScreenToRefined(mousePosition, false);
                return axis.Data.ScaleTypeMap?.GetNativeValue(refinedMousePosition);
            }
            return null;
        }
    }
}
