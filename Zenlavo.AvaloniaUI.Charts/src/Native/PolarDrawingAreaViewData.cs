/*
 * Lays out and draws a polar chart's plot area, where the X axis supplies angles in degrees and
 * the Y axis supplies distances from a shared center. CreateMapping builds the polar mapping from
 * the viewport, and every arrange, render, zoom and scroll method reads that mapping through the
 * `mapping` field, returning early or doing nothing while it is null or its radius is not
 * positive. ArrangeElements places axis labels and constant-line titles. Render paints background,
 * gridlines, axes, strips, tickmarks and constant lines, then draws series clipped to the circle.
 * Zooming and scrolling act only on the single Y axis and request a redraw when the axis data
 * reports a change.
 */
using System.Linq;
using Avalonia;
using Avalonia.Media;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class PolarDrawingAreaViewData : CircleDrawingAreaViewData {
        /// <summary>
        /// Set only by CreateMapping; holds the center, outer radius, start angle, sweep direction
        /// and the radial Y-axis mapping that every other member uses.
        /// </summary>
        PolarDrawingAreaMapping mapping;
        public override bool IsInteractive { get { return true; } }
        public override IDrawingAreaMapping Mapping { get { return mapping; } }
        public PolarDrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider) : base(chartController, scaleProvider) {
        }
        /// <summary>
        /// Places each X label on the outer circle at its angle, then moves it along the line
        /// through the center by the tickmark length, the axis elements offset and an extra offset
        /// computed from the label size and its screen angle.
        /// </summary>
        void ArrangeAxisXLabels(AxisLayout layout) {
            double labelOffset = layout.Axis.MaxTickmarksLength + layout.Axis.ElementsOffset;
            foreach(LabelItem item in layout.Labels.Keys) {
                if(item.Control != null) {
                    double angle = layout.Labels[item];
                    // Only angles in [0, 360) get new bounds; labels outside that range keep
                    // whatever bounds they already had.
                    if(angle >= 0 && angle < 360) {
                        var size = item.Control.DesiredSize;
                        var point = mapping.InternalToScreen(angle, mapping.AxisYMapping.InternalRange.Max);
                        // The screen-facing angle adds StartAngle, so the size-based offset
                        // follows where the label actually sits once the chart is rotated.
                        var radians = GeometricUtils.ToRadians(angle + mapping.StartAngle);
                        point = OffsetRadial(point, mapping.Center, labelOffset + CalculateHorizontalLabelOffset(radians, size));
                        // Bounds are centered on the shifted point, so the label's middle, not its
                        // corner, lands at the computed spot.
                        item.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                    }
                }
            }
        }
        /// <summary>
        /// Y labels sit along the 0-degree ray at the distance of their value, shifted sideways
        /// toward the 90-degree direction so they clear the axis line.
        /// </summary>
        void ArrangeAxisYLabels(AxisLayout layout) {
            double labelOffset = layout.Axis.MaxTickmarksLength + layout.Axis.ElementsOffset;
            foreach(LabelItem item in layout.Labels.Keys) {
                if(item.Control != null) {
                    var size = item.Control.DesiredSize;
                    var point = mapping.InternalToScreen(0, layout.Labels[item]);
                    // Uses 90 + StartAngle because the shift runs toward the 90-degree ray, not
                    // along the 0-degree ray where the point lies.
                    var radians = GeometricUtils.ToRadians(90 + mapping.StartAngle);
                    point = OffsetToDirection(point, 90, labelOffset + CalculateHorizontalLabelOffset(radians, size));
                    item.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                }
            }
        }
        /// <summary>
        /// A title whose native AxisValue has no internal angle is skipped and keeps its previous
        /// bounds.
        /// </summary>
        void ArrangeAxisXConstantLineTitles(AxisLayout layout) {
            foreach(var item in layout.ConstantLineTitles) {
                if (item.Value.Control != null) {
                    double? angle = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, item.Key.AxisValue);
                    if(angle != null) {
                        double value = angle.Value;
                        var point = mapping.InternalToScreen(value, mapping.AxisYMapping.InternalRange.Max);
                        // The cast throws InvalidCastException if a constant-line title item is
                        // not a RotatedLabelItem.
                        var item_ = (RotatedLabelItem)item.Value;
                        // Near titles are moved using the center as origin and far titles using
                        // the outer point, each by half the unrotated width plus the left or right
                        // indent, so the title hugs the matching end of the radial line.
                        point = item.Key.TitlePosition.IsNear() ? OffsetRadial(mapping.Center, point, -(0.5 * item_.DefaultSize.Width + item.Key.TitleIndent.Left)) : OffsetRadial(point, mapping.Center, -(0.5 * item_.DefaultSize.Width + item.Key.TitleIndent.Right));
                        // The perpendicular side is flipped with the sweep direction so that
                        // "below" and "above" stay on the same visual side of the line whichever
                        // way angles increase.
                        double dir = mapping.SweepDirection == SweepDirection.Clockwise ? 90 : -90;
                        // Below uses value + dir with the top indent; above uses value - dir with
                        // the bottom indent; the distance is half the unrotated height plus that
                        // indent.
                        point = item.Key.TitlePosition.IsBelow() ? OffsetToDirection(point, value + dir, 0.5 * item_.DefaultSize.Height + item.Key.TitleIndent.Top) : OffsetToDirection(point, value - dir, 0.5 * item_.DefaultSize.Height + item.Key.TitleIndent.Bottom);
                        var size = item.Value.Control.DesiredSize;
                        item.Value.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                        // Rotates the title to the screen angle of its line so the text runs along
                        // the radius.
                        item_.Angle = mapping.GetAngleDegree(value);
                        
                    }
                }
            }
        }
        /// <summary>
        /// Y constant lines are circles, so their titles are placed on that circle at the 90-degree
        /// or -90-degree ray depending on TitlePosition.
        /// </summary>
        void ArrangeAxisYConstantLineTitles(AxisLayout layout) {
            foreach(var item in layout.ConstantLineTitles) {
                if (item.Value.Control != null) {
                    double? radius = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, item.Key.AxisValue);
                    if(radius != null) {
                        var size = item.Value.Control.DesiredSize;
                        // A radius outside the Y mapping's internal range would fall outside the
                        // plot circle, so the title is hidden instead of placed.
                        if(mapping.AxisYMapping.InternalRange.Contains(radius.Value)) {
                            double dir = item.Key.TitlePosition.IsNear() ? 90 : -90;
                            var point = mapping.InternalToScreen(dir, radius.Value);
                            var item_ = (RotatedLabelItem)item.Value;
                            double indent = item.Key.TitlePosition.IsBelow() ? item.Key.TitleIndent.Top : item.Key.TitleIndent.Bottom;
                            // Below moves the title by a negative amount and above by a positive
                            // one, each by half the unrotated height plus the matching indent.
                            point = OffsetRadial(point, mapping.Center, (item.Key.TitlePosition.IsBelow() ? -1 : 1) * (0.5 * item_.DefaultSize.Height + indent));
                            item.Value.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                            // Titles share the rotation of the 0-degree ray.
                            item_.Angle = mapping.GetAngleDegree(0);
                        }
                        else {
                            item.Value.Bounds = LayoutUtils.GetInvisibleBounds(size);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Both the fill and the border use the outer radius, so the border outlines the same
        /// circle the background fills.
        /// </summary>
        void RenderBackgroundAndBorder(IChartRenderer renderer) {
            if(DrawingArea.Background.HasValue)
                renderer.FillCircle(mapping.Center, mapping.Radius, DrawingArea.Background.Value);
            if(DrawingArea.BorderColor.HasValue) {
                // A circle has only one stroke width, so the largest side of the border thickness
                // is used; zero means no border is drawn.
                double thickness = GeometricUtils.GetMax(DrawingArea.BorderThickness);
                if(thickness > 0)
                    renderer.DrawCircle(mapping.Center, mapping.Radius, DrawingArea.BorderColor.Value, thickness);
            }
        }
        /// <summary>
        /// Fills the wedge between two angles out to the outer radius; end points use normalized
        /// angles, but the swept angle is taken from the raw difference.
        /// </summary>
        void RenderArc(IChartRenderer renderer, double v1, double v2, SweepDirection sweepDirection, Color color) {
            var start = mapping.InternalToScreen(GeometricUtils.NormalizeAngleDegrees(v1), mapping.AxisYMapping.InternalRange.Max);
            var end = mapping.InternalToScreen(GeometricUtils.NormalizeAngleDegrees(v2), mapping.AxisYMapping.InternalRange.Max);
            // Example: v1 = 350 and v2 = 370 give end points at 350 and 10 degrees and a swept
            // angle of 20 degrees converted to radians.
            double angle = GeometricUtils.ToRadians(Math.Abs(v2 - v1));
            renderer.FillArc(mapping.Center, mapping.Radius, angle, start, end, sweepDirection, color);
        }
        /// <summary>
        /// Interlacing is painted before the gridlines so the lines stay visible on top of the
        /// shaded wedges.
        /// </summary>
        void RenderAxisXGridlines(IChartRenderer renderer, AxisLayout layout) {
            // The comparison with false lets a null setting count as shown.
            if(layout.Axis.ShowMajorGridlines != false) {
                if(layout.Axis.ShowInterlacing) {
                    var color = layout.Axis.InterlacingColor;
                    // Walks consecutive pairs of major values; the final value only closes the
                    // previous pair.
                    for(int i = 0; i < layout.AxisData.GridData.MajorValues.Count - 1; i++) {
                        double v1 = layout.AxisData.GridData.MajorValues[i];
                        // A null Alignment makes the test false, so no interlacing is drawn
                        // without it.
                        if(layout.AxisData.GridData.Alignment?.IsEven(v1) == true) {
                            RenderArc(renderer, v1, layout.AxisData.GridData.MajorValues[i + 1], ((PolarAxisX)layout.Axis).SweepDirection, color);
                        }
                    }
                }
                RenderAxisXGridlines(renderer, layout.AxisData.GridData.MajorValues, layout.Axis.MajorGridlinesWidth, layout.Axis.MajorGridlinesColor);
            }
            if(layout.Axis.ShowMinorGridlines != false) {
                RenderAxisXGridlines(renderer, layout.AxisData.GridData.MinorValues, layout.Axis.MinorGridlinesWidth, layout.Axis.MinorGridlinesColor);
            }
        }
        /// <summary>
        /// The radial counterpart of the X version: interlacing becomes filled rings between
        /// consecutive major radii.
        /// </summary>
        void RenderAxisYGridlines(IChartRenderer renderer, AxisLayout layout) {
            if(layout.Axis.ShowMajorGridlines != false) {
                if(layout.Axis.ShowInterlacing) {
                    var color = layout.Axis.InterlacingColor;
                    for(int i = 0; i < layout.AxisData.GridData.MajorValues.Count - 1; i++) {
                        double v1 = layout.AxisData.GridData.MajorValues[i];
                        if(layout.AxisData.GridData.Alignment?.IsEven(v1) == true) {
                            // Radii are capped at the outer radius so a band beyond the visible
                            // range is clipped to the circle's edge.
                            double r0 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(v1));
                            double r1 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(layout.AxisData.GridData.MajorValues[i + 1]));
                            // When both ends are capped to the same radius the ring would have
                            // zero width, so nothing is drawn.
                            if(r0 != r1)
                                renderer.FillRing(mapping.Center, Math.Min(r0, r1), Math.Max(r0, r1), color);
                        }
                    }
                }
                RenderAxisYGridlines(renderer, layout.AxisData.GridData.MajorValues, layout.Axis.MajorGridlinesWidth, layout.Axis.MajorGridlinesColor);
            }
            if(layout.Axis.ShowMinorGridlines != false) {
                RenderAxisYGridlines(renderer, layout.AxisData.GridData.MinorValues, layout.Axis.MinorGridlinesWidth, layout.Axis.MinorGridlinesColor);
            }
        }
        /// <summary>
        /// Strips are split into behind and in-front passes by comparing ShowBehind with isBehind;
        /// Render calls this once for each pass.
        /// </summary>
        void RenderAxisXStrips(IChartRenderer renderer, AxisLayout layout, bool isBehind) {
            foreach(var strip in layout.Axis.Strips)
                if(strip.AxisValue1 != null && strip.AxisValue2 != null && layout.AxisData.ScaleTypeMap != null && strip.ShowBehind == isBehind) {
                    double? v1 = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, strip.AxisValue1);
                    double? v2 = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, strip.AxisValue2);
                    // A strip whose ends convert to the same angle is empty and is skipped.
                    if(v1 != null && v2 != null && v1 != v2) {
                        SweepDirection sd = ((PolarAxisX)layout.Axis).SweepDirection;
                        // When the first value is larger, the sweep is reversed so the arc runs
                        // back from v1 to v2 over the same span; for example 90 to 30 clockwise
                        // becomes counterclockwise over 60 degrees.
                        if(v1 > v2)
                            sd = sd == SweepDirection.Clockwise ? SweepDirection.CounterClockwise : SweepDirection.Clockwise;
                        RenderArc(renderer, v1.Value, v2.Value, sd, strip.Color);
                    }
                }
        }
        /// <summary>
        /// Draws Y strips as rings between two radii.
        /// </summary>
        void RenderAxisYStrips(IChartRenderer renderer, AxisLayout layout, bool isBehind) {
            // Clamps a value into the axis's internal visual range so a strip partly out of view
            // is trimmed to the visible part.
            double Round(double internalValue) {
                return Math.Max(layout.AxisData.InternalVisualRange.Min, Math.Min(layout.AxisData.InternalVisualRange.Max, internalValue));
            }
            foreach(var strip in layout.Axis.Strips)
                if(strip.AxisValue1 != null && strip.AxisValue2 != null && layout.AxisData.ScaleTypeMap != null && strip.ShowBehind == isBehind) {
                    double? v1 = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, strip.AxisValue1);
                    double? v2 = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, strip.AxisValue2);
                    if(v1 != null && v2 != null && v1 != v2) {
                        // After clamping, the screen radius is still capped at the outer radius.
                        double r0 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(Round(v1.Value)));
                        double r1 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(Round(v2.Value)));
                        if(r0 != r1)
                            renderer.FillRing(mapping.Center, Math.Min(r0, r1), Math.Max(r0, r1), strip.Color);
                    }
                }
        }
        /// <summary>
        /// A non-positive axis thickness suppresses both major and minor tickmarks.
        /// </summary>
        void RenderAxisXTickmarks(IChartRenderer renderer, AxisLayout layout) {
            var thickness = layout.Axis.Thickness;
            if(thickness > 0) {
                if(layout.Axis.ShowMajorTickmarks)
                    RenderAxisXTickmarks(renderer, layout.AxisData.GridData.MajorValues, layout.Axis.MaxTickmarksLength, thickness, layout.Axis.Color);
                if(layout.Axis.ShowMinorTickmarks)
                    RenderAxisXTickmarks(renderer, layout.AxisData.GridData.MinorValues, layout.Axis.MinorTickmarksLength, thickness, layout.Axis.Color);
            }
        }
        void RenderAxisYTickmarks(IChartRenderer renderer, AxisLayout layout) {
            var thickness = layout.Axis.Thickness;
            if(thickness > 0) {
                if(layout.Axis.ShowMajorTickmarks)
                    RenderAxisYTickmarks(renderer, layout.AxisData, layout.AxisData.GridData.MajorValues, layout.Axis.MaxTickmarksLength, thickness, layout.Axis.Color);
                if(layout.Axis.ShowMinorTickmarks)
                    RenderAxisYTickmarks(renderer, layout.AxisData, layout.AxisData.GridData.MinorValues, layout.Axis.MinorTickmarksLength, thickness, layout.Axis.Color);
            }
        }
        /// <summary>
        /// Each X tickmark starts on the outer circle at its angle and runs along the line through
        /// the center for the given length.
        /// </summary>
        void RenderAxisXTickmarks(IChartRenderer renderer, List<double> values, double length, double thickness, Color color) {
            foreach(double v in values) {
                if(v >= 0 && v < 360) {
                    var p1 = mapping.InternalToScreen(v, mapping.AxisYMapping.InternalRange.Max);
                    var p2 = OffsetRadial(p1, mapping.Center, length);
                    renderer.DrawLine(p1, p2, color, thickness);
                }
            }
        }
        /// <summary>
        /// Each Y tickmark is a segment across the 0-degree ray at the value's distance, reaching
        /// the given length toward both the 90-degree and -90-degree directions.
        /// </summary>
        void RenderAxisYTickmarks(IChartRenderer renderer, AxisData data, List<double> values, double length, double thickness, Color color) {
            foreach(double v in values) {
                // Values outside the visual range are skipped so tickmarks do not appear past the
                // visible radii.
                if(data.InternalVisualRange.Contains(v)) {
                    var p = mapping.InternalToScreen(0, v);
                    var p1 = OffsetToDirection(p, 90, length);
                    var p2 = OffsetToDirection(p, -90, length);
                    renderer.DrawLine(p1, p2, color, thickness);
                }
            }
        }
        /// <summary>
        /// The X axis line is the single radius from the center to the outer circle at angle 0.
        /// </summary>
        void RenderAxisX(IChartRenderer renderer, AxisLayout layout) {
            if(layout.Axis.ShowAxisLine) {
                double thickness = layout.Axis.Thickness;
                var point = mapping.InternalToScreen(0, mapping.AxisYMapping.InternalRange.Max);
                renderer.DrawLine(mapping.Center, point, layout.Axis.Color, thickness);
            }
        }
        /// <summary>
        /// The Y axis line is the full outer circle.
        /// </summary>
        void RenderAxisY(IChartRenderer renderer, AxisLayout layout) {
            if(layout.Axis.ShowAxisLine) {
                double thickness = layout.Axis.Thickness;
                renderer.DrawCircle(mapping.Center, mapping.Radius, layout.Axis.Color, thickness);
            }
        }
        /// <summary>
        /// Without a scale map no native value can be converted, so no constant lines are drawn.
        /// </summary>
        void RenderAxisXConstantLines(IChartRenderer renderer, AxisLayout layout, bool isBehind) {
            if(layout.AxisData.ScaleTypeMap == null)
                return;
            foreach(var constantLine in layout.Axis.ConstantLines)
                if(constantLine.ShowBehind == isBehind) {
                    double? value = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, constantLine.AxisValue);
                    if(value != null) {
                        // X constant lines are drawn as radii from the center to the outer circle,
                        // with no check that the angle lies within 0 to 360.
                        var to = mapping.InternalToScreen(value.Value, mapping.AxisYMapping.InternalRange.Max);
                        double thickness = constantLine.Thickness;
                        renderer.DrawLine(mapping.Center, to, constantLine.Color, thickness);
                    }
                }
        }
        void RenderAxisYConstantLines(IChartRenderer renderer, AxisLayout layout, bool isBehind) {
            if(layout.AxisData.ScaleTypeMap == null)
                return;
            foreach(var constantLine in layout.Axis.ConstantLines)
                if(constantLine.ShowBehind == isBehind) {
                    double? value = layout.Axis.ActualScaleOptions.NativeToInternal(layout.AxisData.ScaleTypeMap, constantLine.AxisValue);
                    if(value != null) {
                        double thickness = constantLine.Thickness;
                        // Circles outside the Y mapping's internal range are skipped because they
                        // would lie beyond the plot.
                        if(mapping.AxisYMapping.InternalRange.Contains(value.Value)) {
                            double radius = mapping.AxisYMapping.InternalToScreen(value.Value);
                            renderer.DrawCircle(mapping.Center, radius, constantLine.Color, thickness);
                        }
                    }
                }
        }
        /// <summary>
        /// Zooms the radial axis around a relative position between 0 and 1; LayoutsY.Single throws
        /// unless exactly one Y layout exists.
        /// </summary>
        bool Zoom(double delta, double offsetFactor) {
            var axisY = (PolarAxisY)this.AxesController.LayoutsY.Single().Value.Axis;
            var axisData = axisY.Data;
            if(axisData.Zoom(delta, offsetFactor)) {
                RequestDrawing();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the point's distance from the center as a fraction of the radius, capped at 1:
        /// with radius 100, a point 50 away gives 0.5 and one 150 away gives 1.
        /// </summary>
        double GetOffsetToAxisY(PolarDrawingAreaMapping localMapping, Point position) {
            return Math.Min(GeometricUtils.ToVector(position, localMapping.Center).Length, localMapping.Radius) / localMapping.Radius;
        }
        /// <summary>
        /// Moves a point by offset along the unit vector taken between the center and the
        /// outer-circle point at the given angle, so the direction follows StartAngle and sweep.
        /// </summary>
        Point OffsetToDirection(Point point, double angle, double offset) {
            var dir = GeometricUtils.ToVector(mapping.InternalToScreen(angle, mapping.AxisYMapping.InternalRange.Max), mapping.Center).Normalize();
            return point + dir * offset;
        }
        /// <summary>
        /// The viewport is derived from the single X layout through the base overload.
        /// </summary>
        protected override Rect CalculateViewport(Size size) {
            return CalculateViewport(this.AxesController.LayoutsX.Single().Value, size);
        }
        protected override void ArrangeElements() {
            var layoutX = this.AxesController.LayoutsX.Single().Value;
            var layoutY = this.AxesController.LayoutsY.Single().Value;
            // Layouts are read first, but nothing is arranged until a mapping with a positive
            // radius exists.
            if(mapping == null || mapping.Radius <= 0)
                return;
            ArrangeAxisXLabels(layoutX);
            ArrangeAxisYLabels(layoutY);
            ArrangeAxisXConstantLineTitles(layoutX);
            ArrangeAxisYConstantLineTitles(layoutY);
        }
        /// <summary>
        /// Radius is half the smaller viewport side: a 400 by 300 viewport gives 150.
        /// </summary>
        protected override void CreateMapping() {
            var layoutX = this.AxesController.LayoutsX.Single().Value;
            var layoutY = this.AxesController.LayoutsY.Single().Value;
            var radius = 0.5 * Math.Min(Viewport.Width, Viewport.Height);
            // The Y axis mapping is built over a square of that radius, so Y internal values map
            // to distances from 0 up to the radius.
            var axisMapping = ((LinearAxis)layoutY.Axis).CreateMapping(new Rect(0, 0, radius, radius), false);
            var startAngle = ((PolarAxisX)layoutX.Axis).StartAngle;
            mapping = new PolarDrawingAreaMapping(axisMapping, Viewport.Center, radius, startAngle, ((PolarAxisX)layoutX.Axis).SweepDirection);
        }
        /// <summary>
        /// Radial gridlines accept angles up to and including 360, unlike labels and tickmarks; a
        /// non-positive width skips them all.
        /// </summary>
        protected override void RenderAxisXGridlines(IChartRenderer renderer, List<double> values, double width, Color color) {
            if(width > 0) {
                foreach(var value in values) {
                    if(value >= 0 && value <= 360) {
                        var point = mapping.InternalToScreen(value, mapping.AxisYMapping.InternalRange.Max);
                        renderer.DrawLine(mapping.Center, point, color, width);
                    }
                }
            }
        }
        protected override void RenderAxisYGridlines(IChartRenderer renderer, List<double> values, double width, Color color) {
            if(width > 0) {
                foreach(var value in values) {
                    double val = mapping.AxisYMapping.InternalToScreen(value);
                    // Only circles strictly inside the outer radius are drawn, leaving the edge to
                    // the border or axis line.
                    if(val < mapping.Radius)
                        renderer.DrawCircle(mapping.Center, val, color, width);
                }
            }
        }
        /// <summary>
        /// Places a crosshair label like an axis label but offsets it only by the tickmark length,
        /// without the elements offset.
        /// </summary>
        public override void ArrangeCrosshairLabels(CrosshairAxisLabelItem label) {
            if(mapping != null && label.Control != null) {
                var labelOffset = label.Axis.MaxTickmarksLength;
                if(label.Axis.AxisType == AxisType.X) {
                    double angle = label.InternalValue;
                    // X crosshair labels accept angles in [0, 360], one degree wider at the top
                    // end than axis labels.
                    if(angle >= (0) && angle <= (360)) {
                        var size = label.Control.DesiredSize;
                        var point = mapping.InternalToScreen(angle, mapping.AxisYMapping.InternalRange.Max);
                        var radians = GeometricUtils.ToRadians(angle + mapping.StartAngle);
                        point = OffsetRadial(point, mapping.Center, labelOffset + CalculateHorizontalLabelOffset(radians, size));
                        label.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                    }
                }
                else {
                    var size = label.Control.DesiredSize;
                    var point = mapping.InternalToScreen(0, label.InternalValue);
                    var radians = GeometricUtils.ToRadians(90 + mapping.StartAngle);
                    point = OffsetToDirection(point, 90, labelOffset + CalculateHorizontalLabelOffset(radians, size));
                    label.Bounds = new Rect(point.X - 0.5 * size.Width, point.Y - 0.5 * size.Height, size.Width, size.Height);
                }
            }
        }
        /// <summary>
        /// Yields all X layout elements before any Y layout elements.
        /// </summary>
        public override IEnumerable<IDrawingAreaElement> GetElements() {
            foreach(var item in this.AxesController.GetAxesXLayouts()) {
                foreach(var element in item.GetElements()) {
                    yield return element;
                }
            }
            foreach(var item in this.AxesController.GetAxesYLayouts()) {
                foreach(var element in item.GetElements()) {
                    yield return element;
                }
            }
        }
        /// <summary>
        /// No axis is ever reported for a screen point in the polar area.
        /// </summary>
        public override AxisLayout GetAxis(Point position) {
            return null;
        }
        public override void Render(IChartRenderer renderer) {
            if(mapping == null || mapping.Radius <= 0)
                return;
            // The mapping is handed to the renderer before any drawing call is made.
            renderer.Mapping = mapping;
            RenderBackgroundAndBorder(renderer);
            var layoutX = this.AxesController.LayoutsX.Single().Value;
            var layoutY = this.AxesController.LayoutsY.Single().Value;
            RenderAxisXGridlines(renderer, layoutX);
            RenderAxisYGridlines(renderer, layoutY);
            RenderAxisX(renderer, layoutX);
            RenderAxisY(renderer, layoutY);
            // The behind passes of strips and constant lines are drawn before the clip and the
            // series, so series paint over them.
            RenderAxisXStrips(renderer, layoutX, true);
            RenderAxisYStrips(renderer, layoutY, true);
            RenderAxisXTickmarks(renderer, layoutX);
            RenderAxisYTickmarks(renderer, layoutY);
            RenderAxisXConstantLines(renderer, layoutX, true);
            RenderAxisYConstantLines(renderer, layoutY, true);
            // Series and the in-front strips and constant lines are clipped to the plot circle;
            // disposing the returned object ends the clip.
            using(IDisposable clip = renderer.PushClip(new EllipseGeometry { Center = mapping.Center, RadiusX = mapping.Radius, RadiusY = mapping.Radius })) {
                foreach(var item in this.ChartController.GetSeriesInteractions()) {
                    item.Render(renderer);
                }
                RenderAxisXStrips(renderer, layoutX, false);
                RenderAxisYStrips(renderer, layoutY, false);
                RenderAxisXConstantLines(renderer, layoutX, false);
                RenderAxisYConstantLines(renderer, layoutY, false);
            }
        }
        /// <summary>
        /// Shows the zoom selection as a ring between the radii of its two corners, since only the
        /// Y axis zooms.
        /// </summary>
        public override void RenderZoomRect(IChartRenderer renderer, ZoomRectViewData data) {
            if(Mapping == null)
                return;
            var layoutY = this.AxesController.LayoutsY.Single().Value;
            // Each corner is converted from screen to refined coordinates and then to the Y
            // internal value; only the Y part is used.
            double v0 = layoutY.Axis.ActualScaleOptions.RefinedToInternal(Mapping.ScreenToRefined(data.P1, false).Y, false);
            double v1 = layoutY.Axis.ActualScaleOptions.RefinedToInternal(Mapping.ScreenToRefined(data.P2, false).Y, false);
            double r0 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(v0));
            double r1 = Math.Min(mapping.Radius, mapping.AxisYMapping.InternalToScreen(v1));
            // A ring with equal inner and outer radii is skipped, and nothing is filled when no
            // selection color is set.
            if(r0 != r1) {
                if(DrawingArea.SelectionColor.HasValue)
                    renderer.FillRing(mapping.Center, Math.Min(r0, r1), Math.Max(r0, r1), DrawingArea.SelectionColor.Value);
            }
        }
        /// <summary>
        /// Turns the pointer position into its relative distance from the center and zooms the
        /// radial axis around it.
        /// </summary>
        public bool Zoom(Point position, double delta) {
            if(mapping != null && mapping.Radius > 0) {
                var offsetToAxisY = this.GetOffsetToAxisY(mapping, position);
                return this.Zoom(delta, offsetToAxisY);
            }
            return false;
        }
        /// <summary>
        /// Zooms the radial axis to the band between the relative distances of two points, each
        /// capped at 1.
        /// </summary>
        public bool Zoom(Point p1, Point p2) {
            bool result = false;
            if(mapping != null && mapping.Radius > 0) {
                var axisY = (PolarAxisY)this.AxesController.LayoutsY.Single().Value.Axis;
                var axisData = axisY.Data;
                var offsetToAxisY1 = this.GetOffsetToAxisY(mapping, p1);
                var offsetToAxisY2 = this.GetOffsetToAxisY(mapping, p2);
                result = axisData.ZoomRelative(offsetToAxisY1, offsetToAxisY2);
                if(result)
                    RequestDrawing();
            }
            return result;
        }
        /// <summary>
        /// An offset factor of 0 zooms around the center.
        /// </summary>
        public bool Zoom(double delta) {
            return Zoom(delta, 0);
        }
        /// <summary>
        /// Scrolls the radial axis by a relative offset and redraws when the axis data reports a
        /// change.
        /// </summary>
        public bool Scroll(double offset) {
            var axisY = (PolarAxisY)this.AxesController.LayoutsY.Single().Value.Axis;
            var axisData = axisY.Data;
            if(axisData.Scroll(offset)) {
                RequestDrawing();
                return true;
            }
            return false;
        }
        public bool Scroll(Point from, Point to) {
            if(mapping != null && mapping.Radius > 0) {
                // Only distances from the center matter; the angle of the drag is ignored.
                var fromOffset = GeometricUtils.ToVector(from, mapping.Center).Length;
                var toOffset = GeometricUtils.ToVector(to, mapping.Center).Length;
                // Example: with radius 100, a drag from 80 to 50 pixels out scrolls by 0.3; unlike
                // zooming, this value is not capped.
                return this.Scroll((fromOffset - toOffset) / mapping.Radius);
            }
            return false;
        }
        public bool ResetZoom() {
            bool result = false;
            foreach(var axis in AxesController.AllAxes) {
                // The non-short-circuit |= makes every axis reset even after one has already
                // reported a change.
                result |= axis.Data.ResetZoom();
            }
            if(result)
                RequestDrawing();
            return result;
        }
    }
}
