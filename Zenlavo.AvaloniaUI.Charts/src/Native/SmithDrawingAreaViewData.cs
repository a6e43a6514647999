/*
 * Lays out and draws a circular drawing area in which X-axis values become circles and Y-axis
 * values become arcs, with the series clipped to that circle. CreateMapping builds a
 * SmithDrawingAreaMapping from the viewport, and ArrangeElements and Render do nothing until that
 * mapping exists with a positive radius. Both fetch the axes with Single(), so exactly one X and
 * one Y layout must exist. X labels and tickmarks sit at the left-most point of each X circle. Y
 * labels and tickmarks are placed radially from the point for X 0. Render paints background,
 * gridlines, axis lines and tickmarks, then the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class SmithDrawingAreaViewData : CircleDrawingAreaViewData {
        /// <summary>
        /// Null until CreateMapping runs, then replaced on every CreateMapping call and shared by
        /// arranging, rendering and crosshair placement.
        /// </summary>
        SmithDrawingAreaMapping mapping;

        public override bool IsInteractive { get { return true; } }
        public override IDrawingAreaMapping Mapping { get { return mapping; } }

        public SmithDrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider) : base(chartController, scaleProvider) { }

        void ArrangeAxisXLabels(AxisLayout layout) {
            // Labels sit beyond the longest tickmark plus the axis element gap.
            double offset = layout.Axis.MaxTickmarksLength + layout.Axis.ElementsOffset;
            foreach(LabelItem item in layout.Labels.Keys) {
                if(item.Control != null) {
                    double axisValue = layout.Labels[item];
                    // Only positive values get bounds; items at zero or below keep whatever bounds
                    // they had.
                    if(axisValue > 0) {
                        double radius = mapping.GetXRadius(axisValue);
                        Point center = mapping.GetXCenter(axisValue);
                        // The anchor is the circle's left-most point, raised by offset; the label
                        // is centered on it horizontally with its bottom edge there, so a 40×12
                        // label at anchor (100, 50) gets bounds (80, 38, 40, 12).
                        Point origin = new Point(center.X - radius, center.Y - offset);
                        Size size = item.Control.DesiredSize;
                        item.Bounds = new Rect(origin.X - 0.5 * size.Width, origin.Y - size.Height, size.Width, size.Height);
                    }
                }
            }
        }
        void ArrangeAxisYLabels(AxisLayout layout) {
            double offset = layout.Axis.MaxTickmarksLength + layout.Axis.ElementsOffset;
            foreach(LabelItem item in layout.Labels.Keys) {
                if(item.Control != null) {
                    Size size = item.Control.DesiredSize;
                    // Start from the screen point for X 0 at this Y value, then move it radially
                    // relative to the center by offset plus an angle- and size-dependent extra
                    // from CalculateHorizontalLabelOffset.
                    Point origin = mapping.RefinedToScreen(0, layout.Labels[item]);
                    double angle = GeometricUtils.GeVectorAngle(origin, mapping.Center);
                    origin = OffsetRadial(origin, mapping.Center, offset + CalculateHorizontalLabelOffset(angle, size));
                    // The label is centered on the shifted point.
                    item.Bounds = new Rect(origin.X - 0.5 * size.Width, origin.Y - 0.5 * size.Height, size.Width, size.Height);
                }
            }
        }

        void RenderBackgroundAndBorder(IChartRenderer renderer) {
            // The background fills the whole circle and is skipped when unset.
            if(DrawingArea.Background.HasValue)
                renderer.FillCircle(mapping.Center, mapping.Radius, DrawingArea.Background.Value);
            if(DrawingArea.BorderColor.HasValue) {
                // The circle takes one stroke width, so the four-sided BorderThickness is reduced
                // with GetMax; zero or less draws no border.
                double thickness = DrawingArea.BorderThickness.GetMax();
                if(thickness > 0)
                    renderer.DrawCircle(mapping.Center, mapping.Radius, DrawingArea.BorderColor.Value, thickness);
            }
        }
        protected override void RenderAxisXGridlines(IChartRenderer renderer, List<double> values, double thickness, Color color) {
            // Each X value is drawn as its full circle; zero or negative thickness draws nothing.
            if(thickness > 0)
                foreach(double axisValue in values) {
                    double radius = mapping.GetXRadius(axisValue);
                    Point center = mapping.GetXCenter(axisValue);
                    renderer.DrawCircle(center, radius, color, thickness);
                }
        }
        protected override void RenderAxisYGridlines(IChartRenderer renderer, List<double> values, double thickness, Color color) {
            if(thickness > 0) {
                // Each Y arc runs between the points where its circle crosses the X 0 circle,
                // which is computed once here.
                Point center1 = mapping.GetXCenter(0);
                double radius1 = mapping.GetXRadius(0);
                foreach(double axisValue in values) {
                    // Y value 0 is drawn as the horizontal diameter instead of an arc.
                    if(axisValue == 0) {
                        Point point1 = new Point(mapping.Center.X - mapping.Radius, mapping.Center.Y);
                        Point point2 = new Point(mapping.Center.X + mapping.Radius, mapping.Center.Y);
                        renderer.DrawLine(point1, point2, color, thickness);
                        continue;
                    }
                    double radius2 = mapping.GetYRadius(axisValue);
                    Point center2 = mapping.GetYCenter(axisValue);
                    List<Point> intersections = GeometricUtils.IntersectCircles(center1, radius1, center2, radius2);
                    // An arc is drawn only when exactly two intersections come back.
                    if(intersections.Count == 2) {
                        double angle1 = GeometricUtils.GeVectorAngle(intersections[0], mapping.Center);
                        double angle2 = GeometricUtils.GeVectorAngle(intersections[1], mapping.Center);
                        // The arc uses the Y circle's radius and runs counterclockwise from the
                        // first intersection to the last.
                        renderer.DrawArc(radius2, angle2 - angle1, intersections.First(), intersections.Last(), SweepDirection.CounterClockwise, color, thickness);
                    }
                }
            }
        }
        void RenderAxisXGridlines(IChartRenderer renderer, AxisLayout layout) {
            // A null ShowMajorGridlines or ShowMinorGridlines counts as shown; only an explicit
            // false hides them.
            if(layout.Axis.ShowMajorGridlines == null || layout.Axis.ShowMajorGridlines.Value)
                RenderAxisXGridlines(renderer, layout.AxisData.GridData.MajorValues, layout.Axis.MajorGridlinesWidth, layout.Axis.MajorGridlinesColor);
            if(layout.Axis.ShowMinorGridlines == null || layout.Axis.ShowMinorGridlines.Value)
                RenderAxisXGridlines(renderer, layout.AxisData.GridData.MinorValues, layout.Axis.MinorGridlinesWidth, layout.Axis.MinorGridlinesColor);
        }
        void RenderAxisYGridlines(IChartRenderer renderer, AxisLayout layout) {
            if(layout.Axis.ShowMajorGridlines == null || layout.Axis.ShowMajorGridlines.Value)
                RenderAxisYGridlines(renderer, layout.AxisData.GridData.MajorValues, layout.Axis.MajorGridlinesWidth, layout.Axis.MajorGridlinesColor);
            if(layout.Axis.ShowMinorGridlines == null || layout.Axis.ShowMinorGridlines.Value)
                RenderAxisYGridlines(renderer, layout.AxisData.GridData.MinorValues, layout.Axis.MinorGridlinesWidth, layout.Axis.MinorGridlinesColor);
        }
        void RenderAxisXTickmarks(IChartRenderer renderer, AxisLayout layout) {
            // The axis thickness applies to every tickmark; zero or less skips them all.
            double thickness = layout.Axis.Thickness;
            void RenderAxisXTickmarks(List<double> values, double length) {
                foreach(double axisValue in values) {
                    // Each tick is a vertical segment centered on the circle's left-most point and
                    // reaching length above and below; values at zero or below get no tick.
                    if(axisValue > 0) {
                        double radius = mapping.GetXRadius(axisValue);
                        Point center = mapping.GetXCenter(axisValue);
                        Point p1 = new Point(center.X - radius, center.Y - length);
                        Point p2 = new Point(center.X - radius, center.Y + length);
                        renderer.DrawLine(p1, p2, layout.Axis.Color, thickness);
                    }
                }
            }
            if(thickness > 0) {
                if(layout.Axis.ShowMajorTickmarks)
                    RenderAxisXTickmarks(layout.AxisData.GridData.MajorValues, layout.Axis.MaxTickmarksLength);
                if(layout.Axis.ShowMinorTickmarks)
                    RenderAxisXTickmarks(layout.AxisData.GridData.MinorValues, layout.Axis.MinorTickmarksLength);
            }
        }
        void RenderAxisYTickmarks(IChartRenderer renderer, AxisLayout layout) {
            double thickness = layout.Axis.Thickness;
            void RenderAxisYTickmarks(List<double> values, double length) {
                foreach(double axisValue in values) {
                    // Y ticks start on the X 0 point for the value and run radially by length
                    // relative to the center.
                    Point p1 = mapping.RefinedToScreen(0, axisValue);
                    Point p2 = OffsetRadial(p1, mapping.Center, length);
                    renderer.DrawLine(p1, p2, layout.Axis.Color, thickness);
                }
            }
            if(thickness > 0) {
                if(layout.Axis.ShowMajorTickmarks)
                    RenderAxisYTickmarks(layout.AxisData.GridData.MajorValues, layout.Axis.MaxTickmarksLength);
                if(layout.Axis.ShowMinorTickmarks)
                    RenderAxisYTickmarks(layout.AxisData.GridData.MinorValues, layout.Axis.MinorTickmarksLength);
            }
        }
        void RenderAxisX(IChartRenderer renderer, AxisLayout layout) {
            if(!layout.Axis.ShowAxisLine)
                return;
            double thickness = layout.Axis.Thickness;
            // The X axis line is the horizontal diameter of the drawing circle.
            Point point1 = new Point(mapping.Center.X - mapping.Radius, mapping.Center.Y);
            Point point2 = new Point(mapping.Center.X + mapping.Radius, mapping.Center.Y);
            renderer.DrawLine(point1, point2, layout.Axis.Color, thickness);
        }
        void RenderAxisY(IChartRenderer renderer, AxisLayout layout) {
            if(!layout.Axis.ShowAxisLine)
                return;
            double thickness = layout.Axis.Thickness;
            // The Y axis line is the X 0 circle, drawn through the gridline routine in the axis
            // thickness and color.
            RenderAxisXGridlines(renderer, new List<double>() { 0 }, thickness, layout.Axis.Color);
        }

        /// <summary>
        /// Viewport sizing depends only on the single Y layout, passed to the base overload.
        /// </summary>
        protected override Rect CalculateViewport(Size size) {
            AxisLayout layoutY = AxesController.LayoutsY.Single().Value;
            return CalculateViewport(layoutY, size);
        }
        protected override void ArrangeElements() {
            // Single() throws unless exactly one X and one Y layout exist, and it runs before the
            // mapping check.
            AxisLayout layoutX = AxesController.LayoutsX.Single().Value;
            AxisLayout layoutY = AxesController.LayoutsY.Single().Value;
            if(mapping == null || mapping.Radius <= 0)
                return;
            ArrangeAxisXLabels(layoutX);
            ArrangeAxisYLabels(layoutY);
        }
        protected override void CreateMapping() {
            // The radius is half the shorter viewport side: a 300×200 viewport gives radius 100 at
            // the viewport center.
            double dimension = 0.5 * Math.Min(Viewport.Width, Viewport.Height);
            mapping = new SmithDrawingAreaMapping(Viewport.Center, dimension);
        }

        public override void RenderZoomRect(IChartRenderer renderer, ZoomRectViewData data) {
            // Zoom rectangles are not supported in this drawing area.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Lazily yields every X layout's elements, then every Y layout's.
        /// </summary>
        public override IEnumerable<IDrawingAreaElement> GetElements() {
            foreach(AxisLayout layoutX in AxesController.GetAxesXLayouts())
                foreach(IDrawingAreaElement element in layoutX.GetElements())
                    yield return element;
            foreach(AxisLayout layoutY in AxesController.GetAxesYLayouts())
                foreach(IDrawingAreaElement element in layoutY.GetElements())
                    yield return element;
        }
        public override AxisLayout GetAxis(Point position) {
            // No axis is ever reported for a position.
            return null;
        }
        public override void Render(IChartRenderer renderer) {
            if(mapping == null || mapping.Radius <= 0) return;
            // The renderer gets this mapping before anything is drawn.
            renderer.Mapping = mapping;
            RenderBackgroundAndBorder(renderer);
            AxisLayout layoutX = AxesController.LayoutsX.Single().Value;
            AxisLayout layoutY = AxesController.LayoutsY.Single().Value;
            // The call order sets stacking: gridlines, then axis lines, then tickmarks, each X
            // before Y.
            RenderAxisXGridlines(renderer, layoutX);
            RenderAxisYGridlines(renderer, layoutY);
            RenderAxisX(renderer, layoutX);
            RenderAxisY(renderer, layoutY);
            RenderAxisXTickmarks(renderer, layoutX);
            RenderAxisYTickmarks(renderer, layoutY);
            // Series render inside an ellipse clip that matches the drawing circle; disposing the
            // pushed clip after the loop removes it.
            using(renderer.PushClip(new EllipseGeometry() { Center = mapping.Center, RadiusX = mapping.Radius, RadiusY = mapping.Radius }))
                foreach(SeriesInteraction seriesInteraction in ChartController.GetSeriesInteractions())
                    seriesInteraction.Render(renderer);
        }

        public override void ArrangeCrosshairLabels(CrosshairAxisLabelItem label) {
            // Uses the mapping's IsValid instead of the radius check that layout and rendering
            // use.
            if(Mapping == null || !Mapping.IsValid)
                return;
            if(label.Control == null)
                return;
            // Crosshair labels sit only the longest tickmark away, without the axis element gap
            // used for axis labels.
            double offset = label.Axis.MaxTickmarksLength;

            if(label.Axis.AxisType == AxisType.X) {
                double axisValue = label.RefinedValue;
                // X labels for values at zero or below keep their previous bounds.
                if(axisValue > 0) {
                    double radius = mapping.GetXRadius(axisValue);
                    Point center = mapping.GetXCenter(axisValue);
                    Point origin = new Point(center.X - radius, center.Y - offset);
                    Size size = label.Control.DesiredSize;
                    label.Bounds = new Rect(origin.X - 0.5 * size.Width, origin.Y - size.Height, size.Width, size.Height);
                }
            } else {
                Size size = label.Control.DesiredSize;
                // Y labels follow the same radial placement as ArrangeAxisYLabels, centered on the
                // shifted point.
                Point origin = mapping.RefinedToScreen(0, label.RefinedValue);
                double angle = GeometricUtils.GeVectorAngle(origin, mapping.Center);
                origin = OffsetRadial(origin, mapping.Center, offset + CalculateHorizontalLabelOffset(angle, size));
                label.Bounds = new Rect(origin.X - 0.5 * size.Width, origin.Y - 0.5 * size.Height, size.Width, size.Height);
            }
        }
    }
}
