/*
 * Lays out and draws the plotting pane of a Cartesian chart. Axis titles, labels and tickmarks are
 * measured inward from the given size to find the viewport, and each axis gets a screen mapping.
 * Axis labels and constant-line titles are then positioned, and background, grid, axes, strips,
 * constant lines and series are painted. Three dictionaries keyed by AxisLayout carry state
 * between these phases: CalculateViewport fills axesBounds and maxLabelSizes, CreateMapping fills
 * mappings, and the arrange, render, zoom, scroll and crosshair code reads them, skipping an axis
 * whose entry is missing. Zoom and scroll change axis ranges and request a redraw, and the
 * crosshair code converts pointer positions to axis values and back.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native {
    using Avalonia;
    using Avalonia.Media;
    using System.Collections.Generic;
    using System.Linq;
    using Zenlavo.AvaloniaUI.Charts.Native;
    using System;

    /// <summary>
    /// Pane view data for Cartesian charts; it adds pointer interaction (zoom, scroll) and
    /// crosshair support on top of the shared pane layout in PaneDrawingAreaViewData.
    /// </summary>
    public class CartesianDrawingAreaViewData : PaneDrawingAreaViewData, ICrosshairSupportViewData {
        /// <summary>
        /// Band of the pane reserved for each axis (outside title, labels, tickmarks), set by
        /// MeasureAxes and shifted in CalculateViewport; it also serves as the hit-test area in
        /// GetAxis.
        /// </summary>
        readonly Dictionary<AxisLayout, Rect> axesBounds = new Dictionary<AxisLayout, Rect>();
        /// <summary>
        /// Largest label extent across each axis, an inside title included; ArrangeLabels and
        /// ArrangeInsideTitle use it to line elements up, and they skip an axis that has no entry.
        /// </summary>
        readonly Dictionary<AxisLayout, double> maxLabelSizes = new Dictionary<AxisLayout, double>();
        /// <summary>
        /// Per-axis converter between internal axis values and screen coordinates; it is cleared
        /// and rebuilt against the current Viewport in CreateMapping.
        /// </summary>
        readonly Dictionary<AxisLayout, AxisMapping> mappings = new Dictionary<AxisLayout, AxisMapping>();

        /// <summary>
        /// Falls back to false when the controller's chart is not a CartesianChart.
        /// </summary>
        bool SwapAxes => Chart?.SwapAxes ?? false;
        CartesianChart? Chart => ChartController.Chart as CartesianChart;

        public override bool IsInteractive => true;
        public MouseButton ScrollMouseButtons { get; set; }
        public Thickness DiagramMargin { get; set; }

        public CartesianDrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider) : base(chartController, scaleProvider) { }

        #region Layout

        /// <summary>
        /// Converts a native axis value to internal units through the axis scale options, then to a
        /// screen coordinate. It returns null when the value is null, when the conversion yields
        /// null, or, with onlyInside set, when the internal value lies outside the visual range.
        /// Strips pass onlyInside false so a strip that only partly overlaps the range still yields
        /// both ends.
        /// </summary>
        double? GetScreenValue(AxisLayout layout, ScaleTypeMap map, AxisMapping mapping, object? axisValue, bool onlyInside = true) {
            if (axisValue != null) {
                double? val = layout.Axis.ActualScaleOptions.NativeToInternal(map, axisValue);
                // The range check runs on the internal value, before mapping to screen.
                if (val != null && (!onlyInside || layout.AxisData.InternalVisualRange.Contains(val.Value))) {
                    return mapping.InternalToScreen(val.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Reserves room for the axis title only when it is shown and placed outside; an inside
        /// title shares the label band and is counted in MeasureLabels instead.
        /// </summary>
        Rect MeasureTitle(AxisLayout layout, Rect available) {
            INamedAxis axis = (INamedAxis)layout.Axis;
            if (!axis.ShowTitle)
                return available;

            ChartElementPosition pos = layout.Position;
            if (layout.Title?.Control != null && axis.TitlePosition.IsOutside()) {
                // The title's desired size along the axis direction plus the ElementsOffset gap is
                // taken from the side the axis sits on.
                return pos.Decrease(pos.Decrease(available, layout.Title.Control.DesiredSize), layout.Axis.ElementsOffset);
            }
            return available;
        }
        /// <summary>
        /// Reserves one band as deep as the largest label and records that depth in maxLabelSizes.
        /// When labels are hidden it returns unchanged and writes no entry for this pass.
        /// </summary>
        Rect MeasureLabels(AxisLayout layout, Rect available) {
            Axis axis = layout.Axis;
            if (!axis.ShowLabels)
                return available;

            double maxSize = 0d;
            ChartElementPosition pos = layout.Position;
            foreach (LabelItem label in layout.Labels.Keys) {
                if (label.Control != null) {
                    // SelectSize picks the dimension that matters for this position, so a left
                    // axis compares widths and a bottom axis compares heights.
                    maxSize = Math.Max(maxSize, pos.SelectSize(label.Control.DesiredSize));
                }
            }
            // An inside title competes with the labels for the same band, so a wide title widens
            // the band.
            if (layout.Title?.Control != null && !((INamedAxis)axis).TitlePosition.IsOutside()) {
                maxSize = Math.Max(maxSize, pos.SelectSize(layout.Title.Control.DesiredSize));
            }
            // For example, labels at most 30 wide with an ElementsOffset of 4 cut 30 and then 4
            // from the remaining rect.
            available = pos.Decrease(available, maxSize);
            maxLabelSizes[layout] = maxSize;
            return pos.Decrease(available, axis.ElementsOffset);
        }
        /// <summary>
        /// Walks the list from last to first, so the last axis takes the outermost band and the
        /// first axis ends up next to the diagram. Each axis's bounds are the rounded difference
        /// between the rect before and after its title, labels and tickmarks were reserved. The
        /// shrunken rect is returned for the next group of axes.
        /// </summary>
        Rect MeasureAxes(Rect availableRect, IList<AxisLayout> axes) {
            for (int i = axes.Count - 1; i >= 0; i--) {
                AxisLayout layout = axes[i];
                Rect rect = MeasureTitle(layout, availableRect);
                rect = MeasureLabels(layout, rect);
                // Tickmarks get a band of their own between the labels and the diagram, sized by
                // the longest tickmark.
                double tickmarksLength = layout.Axis.MaxTickmarksLength;
                if (tickmarksLength > 0)
                    rect = layout.Position.Decrease(rect, tickmarksLength);
                axesBounds[layout] = GeometricUtils.Round(layout.Position.Difference(availableRect, rect));
                availableRect = rect;
            }
            return availableRect;
        }

        /// <summary>
        /// Places an outside title along the axis, anchored relative to the Viewport rather than
        /// the axis band, so its alignment follows the plot area. It then returns the band left for
        /// labels, mirroring the space MeasureTitle took.
        /// </summary>
        Rect ArrangeOutsideTitle(AxisLayout layout, Rect available) {
            INamedAxis axis = (INamedAxis)layout.Axis;
            if (layout.Title?.Control != null && axis.TitlePosition.IsOutside()) {
                Size titleSize = layout.Title.Control.DesiredSize;
                // The viewport start is expressed relative to the available rect because Arrange
                // takes its anchor relative to the rect it is given.
                double anchor = layout.Position.IsVertical() ?
                    axis.TitlePosition.GetAnchor(Viewport.Top - available.Top, Viewport.Height, titleSize.Height, true) :
                    axis.TitlePosition.GetAnchor(Viewport.Left - available.Left, Viewport.Width, titleSize.Width, false);
                layout.Title.Bounds = layout.Position.Arrange(available, titleSize, anchor, 0d);
                available = layout.Position.Decrease(layout.Position.Decrease(available, titleSize), layout.Axis.ElementsOffset);
            }

            return available;
        }
        /// <summary>
        /// Places an inside title within the label band and then trims that band so labels cannot
        /// collide with the title. It needs the label depth from MeasureLabels; without an entry
        /// the title is left unarranged.
        /// </summary>
        Rect ArrangeInsideTitle(AxisLayout layout, Rect available) {
            INamedAxis axis = (INamedAxis)layout.Axis;
            if (layout.Title?.Control != null && !axis.TitlePosition.IsOutside() && maxLabelSizes.TryGetValue(layout, out double labelWidth)) {
                Size titleSize = layout.Title.Control.DesiredSize;
                ChartElementPosition pos = layout.Position;
                // Vertical axes anchor the title at the viewport top; horizontal axes anchor it so
                // its right edge meets the viewport's right edge.
                double anchor = pos.IsVertical() ? Viewport.Top - available.Top : Viewport.Right - titleSize.Width - available.Left;
                // Aligns the title with the labels: for a left axis with labels 40 wide and a
                // 25-wide title the offset is 15, and a right axis gets -15.
                double offset = layout.Position switch {
                    ChartElementPosition.Left => labelWidth - titleSize.Width,
                    ChartElementPosition.Right => titleSize.Width - labelWidth,
                    _ => 0,
                };

                Rect bounds = pos.Arrange(available, titleSize, anchor, offset);
                // A title that does not fit within the band gets invisible bounds instead of being
                // clipped.
                layout.Title.Bounds = pos.Contains(available, bounds) ? bounds : LayoutUtils.GetInvisibleBounds(bounds);

                if (!pos.IsVertical()) {
                    // Trims the right side by the title width plus the gap between the band's
                    // right edge and the viewport's. For example, band right 500, viewport right
                    // 480 and title width 60 remove 80.
                    return ChartElementPosition.Right.Decrease(available, titleSize.Width + available.Right - Viewport.Right);
                }
                // Trims the top by Viewport.Top plus the title height; labels that fall into that
                // strip fail the containment check in ArrangeLabels.
                return ChartElementPosition.Top.Decrease(available, Viewport.Top + titleSize.Height);
            }
            return available;
        }
        /// <summary>
        /// Centers each label on the screen point of its value inside labelsArea, but decides
        /// visibility against availableArea, the band after the inside title was removed. A label
        /// that is not fully contained gets invisible bounds.
        /// </summary>
        void ArrangeLabels(AxisLayout layout, Rect labelsArea, Rect availableArea, AxisMapping mapping) {
            foreach (LabelItem label in layout.Labels.Keys) {
                if (label.Control != null && maxLabelSizes.TryGetValue(layout, out double labelWidth)) {
                    Size labelSize = label.Control.DesiredSize;
                    double point = mapping.InternalToScreen(layout.Labels[label]);
                    ChartElementPosition pos = layout.Position;
                    // Anchor is relative to the area start and centered: value at screen 200, area
                    // top 50 and label height 20 give 140.
                    double anchorY = pos.IsVertical() ? point - labelsArea.Top - 0.5 * labelSize.Height : point - labelsArea.Left - 0.5 * labelSize.Width;
                    // Shifts narrower labels by their difference to the widest label so a column
                    // of labels lines up against one edge: max 40, label 25 gives 15 for a left
                    // axis.
                    double offset = pos switch {
                        ChartElementPosition.Right => labelSize.Width - labelWidth,
                        ChartElementPosition.Left => labelWidth - labelSize.Width,
                        _ => 0,
                    };
                    Rect bounds = pos.Arrange(labelsArea, labelSize, anchorY, offset);
                    label.Bounds = pos.Contains(availableArea, bounds) ? bounds : LayoutUtils.GetInvisibleBounds(bounds);
                }
            }
        }
        /// <summary>
        /// Positions the titles of this axis's constant lines inside the Viewport at the line's
        /// screen position. A line outside the visual range, or a title that would leave the
        /// Viewport, gets invisible bounds. Nothing is done until the axis has a ScaleTypeMap.
        /// </summary>
        void ArrangeInsideElements(AxisLayout layout, AxisMapping mapping) {
            if (layout.AxisData.ScaleTypeMap == null) return;
            foreach (var item in layout.ConstantLineTitles) {
                if (item.Value.Control != null) {
                    double? point = GetScreenValue(layout, layout.AxisData.ScaleTypeMap, mapping, item.Key.AxisValue);
                    Size size = item.Value.Control.DesiredSize;
                    if (point != null) {
                        Thickness indent = item.Key.TitleIndent;
                        // A vertical axis draws horizontal constant lines, so their titles are
                        // arranged horizontally along the line, and the reverse for horizontal
                        // axes.
                        Rect bounds = layout.Position.IsVertical() ?
                            item.Key.TitlePosition.ArrangeHorizontal(Viewport, size, point.Value, indent) :
                            item.Key.TitlePosition.ArrangeVertical(Viewport, size, point.Value, indent);
                        item.Value.Bounds = Viewport.Contains(bounds) ? bounds : LayoutUtils.GetInvisibleBounds(size);
                        // Titles on lines of horizontal axes run along a vertical line, so a
                        // rotatable title takes its angle from the title position.
                        if (!layout.Position.IsVertical() && item.Value is RotatedLabelItem rotatedLabel) {
                            rotatedLabel.Angle = item.Key.TitlePosition.ToVerticalAngle();
                        }
                    }
                    else {
                        item.Value.Bounds = LayoutUtils.GetInvisibleBounds(size);
                    }
                }
            }
        }
        /// <summary>
        /// Arranges one axis's outside title, inside title, labels and constant-line titles in that
        /// order, since each step works in the area the previous one left. It does nothing before a
        /// viewport exists or when measure or mapping results for this axis are missing.
        /// </summary>
        void Arrange(AxisLayout layout) {
            if (Viewport == default || !axesBounds.ContainsKey(layout) || !mappings.TryGetValue(layout, out AxisMapping? mapping))
                return;

            Rect labelsArea = ArrangeOutsideTitle(layout, axesBounds[layout]);
            Rect availableArea = ArrangeInsideTitle(layout, labelsArea);

            ArrangeLabels(layout, labelsArea, availableArea, mapping);
            ArrangeInsideElements(layout, mapping);
        }
        #endregion Layout

        #region Rendering

        /// <summary>
        /// Draws interlacing bands and major and minor gridlines of one axis across the Viewport. A
        /// null Show flag means "default": only the first axis in its X or Y list draws those
        /// lines, so stacked axes do not duplicate the grid.
        /// </summary>
        void RenderAxisGrid(IChartRenderer renderer, AxisLayout layout, bool isFirst) {
            if (!mappings.TryGetValue(layout, out AxisMapping? mapping))
                return;

            double scale = renderer.Scale;
            bool? showMajorGridlines = layout.Axis.ShowMajorGridlines;
            // Arrange takes anchors relative to the Viewport start, so the screen positions have
            // that start subtracted.
            double offset = layout.Position.IsVertical() ? Viewport.Top : Viewport.Left;

            void RenderGridlines(List<double> values, double width, Color color) {
                Size gridlineSize = layout.Position.IsVertical() ? new Size(Viewport.Width, width) : new Size(width, Viewport.Height);
                foreach (var value in values) {
                    if (layout.AxisData.InternalVisualRange.Contains(value)) {
                        double pos = mapping.InternalToScreen(value);
                        // The line is centered on its value: value at screen 300, viewport left 50
                        // and width 2 give an anchor of 249.
                        Rect gridlineBounds = layout.Position.Arrange(Viewport, gridlineSize, pos - 0.5 * width - offset, 0d);
                        renderer.FillRect(gridlineBounds, color);
                    }
                }
            }
            // Interlacing is only drawn together with major gridlines, and before them, so the
            // lines paint over the bands.
            if (showMajorGridlines == true || (showMajorGridlines == null && isFirst)) {
                if (layout.Axis.ShowInterlacing) {
                    Color color = layout.Axis.InterlacingColor;
                    // Each band spans one major value to the next; the last major value starts no
                    // band, and only values the grid alignment marks as even get one.
                    for (int i = 0; i < layout.AxisData.GridData.MajorValues.Count - 1; i++) {
                        double value = layout.AxisData.GridData.MajorValues[i];
                        if (layout.AxisData.GridData.Alignment?.IsEven(value) == true) {
                            double pos = mapping.InternalToScreen(value);
                            // Absolute difference, so the size stays positive for a mapping where
                            // the screen coordinate falls as the value rises.
                            double size = Math.Abs(mapping.InternalToScreen(layout.AxisData.GridData.MajorValues[i + 1]) - pos);
                            Size gridlineSize = layout.Position.IsVertical() ? new Size(Viewport.Width, size) : new Size(size, Viewport.Height);
                            // Bands partly outside the plot are clipped by the intersection; a
                            // band wholly outside yields default and is skipped.
                            Rect gridlineBounds = Viewport.Intersect(layout.Position.Arrange(Viewport, gridlineSize, pos - offset, 0d));
                            if (gridlineBounds != default)
                                renderer.FillRect(gridlineBounds, color);
                        }
                    }
                }
                // Gridline widths are given in device-independent units and scaled by the
                // renderer.
                RenderGridlines(layout.AxisData.GridData.MajorValues, layout.Axis.MajorGridlinesWidth * scale, layout.Axis.MajorGridlinesColor);
            }
            bool? showMinorGridlines = layout.Axis.ShowMinorGridlines;
            if (showMinorGridlines == true || (showMinorGridlines == null && isFirst))
                RenderGridlines(layout.AxisData.GridData.MinorValues, layout.Axis.MinorGridlinesWidth * scale, layout.Axis.MinorGridlinesColor);
        }
        /// <summary>
        /// Draws the axis line and tickmarks of one axis inside its measured band, all in the axis
        /// color. It needs both the band and the mapping; without either, nothing is drawn.
        /// </summary>
        void RenderAxis(IChartRenderer renderer, AxisLayout layout) {
            if (!(axesBounds.TryGetValue(layout, out Rect bounds) && mappings.TryGetValue(layout, out AxisMapping? mapping)))
                return;

            Color axisColor = layout.Axis.Color;
            void RenderTickmarks(List<double> values, int length, double width) {
                // Tickmark length runs across the axis and its width along it; callers pass the
                // scaled axis thickness as width.
                Size markSize = layout.Position.IsVertical() ? new Size(length, width) : new Size(width, length);
                foreach (var value in values) {
                    if (layout.AxisData.InternalVisualRange.Contains(value)) {
                        double pos = mapping.InternalToScreen(value);
                        double offset = layout.Position.IsVertical() ? Viewport.Top : Viewport.Left;
                        // ArrangeInsideBounds places the mark within the axis band at the value's
                        // offset from the viewport start, centered on the value.
                        Rect markBounds = layout.Position.ArrangeInsideBounds(Viewport, bounds, markSize, pos - 0.5 * width - offset);
                        renderer.FillRect(markBounds, axisColor);
                    }
                }
            }

            // One scaled thickness is shared by the axis line and the tickmark width.
            double axisThickness = layout.Axis.Thickness * renderer.Scale;
            if (layout.Axis.ShowAxisLine) {
                Size axisSize = layout.Position.IsVertical() ? new Size(axisThickness, Viewport.Height) : new Size(Viewport.Width, axisThickness);
                renderer.FillRect(layout.Position.ArrangeInsideBounds(Viewport, bounds, axisSize, 0d), axisColor);
            }
            if (layout.Axis.ShowMajorTickmarks)
                RenderTickmarks(layout.AxisData.GridData.MajorValues, layout.Axis.MajorTickmarksLength, axisThickness);
            if (layout.Axis.ShowMinorTickmarks)
                RenderTickmarks(layout.AxisData.GridData.MinorValues, layout.Axis.MinorTickmarksLength, axisThickness);
        }


        /// <summary>
        /// Fills strips of the given layer (behind or in front of series) between their two axis
        /// values. A strip needs both values set, and both must convert to different screen
        /// positions. The filled rect is clipped to the Viewport and must keep a positive area.
        /// </summary>
        void RenderStrips(IChartRenderer renderer, IList<AxisLayout> layouts, bool isBehind) {
            for (int i = 0; i < layouts.Count; i++) {
                AxisLayout axis = layouts[i];
                if (axis.AxisData.ScaleTypeMap == null || !mappings.TryGetValue(axis, out AxisMapping? mapping))
                    return;
                foreach (Strip strip in axis.Axis.Strips) {
                    if (strip.AxisValue1 != null && strip.AxisValue2 != null && strip.ShowBehind == isBehind) {
                        // Unlike gridlines, the screen positions here are used as absolute
                        // coordinates, not relative to the viewport start.
                        double? value1 = GetScreenValue(axis, axis.AxisData.ScaleTypeMap, mapping, strip.AxisValue1, onlyInside: false);
                        double? value2 = GetScreenValue(axis, axis.AxisData.ScaleTypeMap, mapping, strip.AxisValue2, onlyInside: false);
                        if (value1 != value2 && value1 != null && value2 != null) {
                            // For example, ends at 120 and 80 give a strip from 80 with width 40
                            // along the axis direction.
                            double minValue = Math.Min(value1.Value, value2.Value);
                            double width = Math.Max(value1.Value, value2.Value) - minValue;
                            Size stripeSize = axis.Position.IsVertical() ? new Size(Viewport.Width, width) : new Size(width, Viewport.Height);
                            Point stripeLocation = axis.Position.IsVertical() ? new Point(Viewport.Left, minValue) : new Point(minValue, Viewport.Top);
                            Rect stripeBounds = Viewport.Intersect(new Rect(stripeLocation, stripeSize));
                            if (stripeBounds.Width > 0 && stripeBounds.Height > 0) {
                                renderer.FillRect(stripeBounds, strip.Color);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws constant lines of the given layer as full-width or full-height bars centered on
        /// their value. Lines with no value, zero thickness, or a value outside the visual range
        /// are skipped.
        /// </summary>
        void RenderConstantLines(IChartRenderer renderer, IList<AxisLayout> layouts, bool isBehind) {
            for (int i = 0; i < layouts.Count; i++) {
                AxisLayout axis = layouts[i];
                if (axis.AxisData.ScaleTypeMap == null || !mappings.TryGetValue(axis, out AxisMapping mapping))
                    return;

                double scale = renderer.Scale;
                foreach (ConstantLine constantLine in axis.Axis.ConstantLines) {
                    if (constantLine.AxisValue != null && constantLine.Thickness > 0 && constantLine.ShowBehind == isBehind) {
                        double? value = GetScreenValue(axis, axis.AxisData.ScaleTypeMap, mapping, constantLine.AxisValue);
                        if (value != null && constantLine.Thickness > 0) {
                            double elementThickness = constantLine.Thickness * scale;
                            Size lineSize = axis.Position.IsVertical() ? new Size(Viewport.Width, elementThickness) : new Size(elementThickness, Viewport.Height);
                            // Centering: a value at 150 with a scaled thickness of 2 starts the
                            // bar at 149.
                            double lineLocation = value.Value - 0.5 * elementThickness;
                            Point lineSizeLocation = axis.Position.IsVertical() ? new Point(Viewport.Left, lineLocation) : new Point(lineLocation, Viewport.Top);
                            renderer.FillRect(new Rect(lineSizeLocation, lineSize), constantLine.Color);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills the drawing area background and then each border side with a positive thickness as
        /// a separate rect inside the bounds; where two sides meet, the corners are painted twice.
        /// </summary>
        void RenderBackgroundAndBorder(IChartRenderer renderer) {
            Rect rect = DrawingArea.Bounds;
            if (DrawingArea.Background != null) {
                renderer.FillRect(rect, DrawingArea.Background.Value);
            }
            if (DrawingArea.BorderColor != null) {
                if (DrawingArea.BorderThickness.Left > 0) {
                    double lefttThickness = DrawingArea.BorderThickness.Left;
                    Rect borderRect = new Rect(rect.Left, rect.Top, lefttThickness, rect.Height);
                    renderer.FillRect(borderRect, DrawingArea.BorderColor.Value);
                }
                if (DrawingArea.BorderThickness.Right > 0) {
                    double rightThickness = DrawingArea.BorderThickness.Right;
                    Rect borderRect = new Rect(rect.Right - rightThickness, rect.Top, rightThickness, rect.Height);
                    renderer.FillRect(borderRect, DrawingArea.BorderColor.Value);
                }
                if (DrawingArea.BorderThickness.Top > 0) {
                    double topThickness = DrawingArea.BorderThickness.Top;
                    Rect borderRect = new Rect(rect.Left, rect.Top, rect.Width, topThickness);
                    renderer.FillRect(borderRect, DrawingArea.BorderColor.Value);
                }
                if (DrawingArea.BorderThickness.Bottom > 0) {
                    double bottomThickness = DrawingArea.BorderThickness.Bottom;
                    Rect borderRect = new Rect(rect.Left, rect.Bottom - bottomThickness, rect.Width, bottomThickness);
                    renderer.FillRect(borderRect, DrawingArea.BorderColor.Value);
                }
            }
        }
        /// <summary>
        /// Renders each series that belongs to a group. Before each series, the renderer's Mapping
        /// is set from the mappings of the group's X and Y axes, so the series draws in its own
        /// axes' coordinates. Series whose axes have no layout or mapping are not drawn.
        /// </summary>
        void RenderSeries(IChartRenderer renderer) {
            foreach (SeriesInteraction interaction in ChartController.GetSeriesInteractions()) {
                if (interaction.Group != null) {
                    AxisLayout? axisX = ChartController.AxesController.GetAxisXLayout(interaction.Group.Key.AxisXKey);
                    AxisLayout? axisY = ChartController.AxesController.GetAxisYLayout(interaction.Group.Key.AxisYKey);
                    if (axisX != null && axisY != null && mappings.TryGetValue(axisX, out AxisMapping? axisXMapping) && mappings.TryGetValue(axisY, out AxisMapping? axisYMapping)) {
                        // rotated passes SwapAxes so argument and value directions exchange screen
                        // axes when the chart swaps them.
                        renderer.Mapping = CartesianDrawingAreaMapping.Create(axisXMapping, axisYMapping, viewport: Viewport, rotated: SwapAxes);
                        interaction.Render(renderer);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the pointer's position as a fraction of the viewport along the axis direction,
        /// with 0 at the left or bottom. Vertical is flipped: viewport top 0, height 200 and y 50
        /// give 1 - 0.25 = 0.75. Points outside the viewport give fractions beyond 0..1, and a
        /// zero-size viewport gives a non-finite result.
        /// </summary>
        double GetRelativeToVisualRangePosition(Axis axis, Point position) {
            AxisLayout? layout = AxesController.GetAxisLayout(axis);
            if (layout?.Position.IsVertical() == true) {
                return 1 - (position.Y - Viewport.Top) / Viewport.Height;
            }
            return (position.X - Viewport.Left) / Viewport.Width;
        }
        /// <summary>
        /// Zooms the axis by delta about the pointer's relative position, so the point under the
        /// cursor serves as the zoom center.
        /// </summary>
        bool Zoom(Axis axis, double delta, Point position) {
            return axis.Data.Zoom(delta, GetRelativeToVisualRangePosition(axis, position));
        }
        /// <summary>
        /// Converts a pixel delta into a fraction of the viewport length along the axis: 50 pixels
        /// on a 500-wide viewport scrolls by 0.1. Axes without a layout use the width.
        /// </summary>
        bool Scroll(Axis axis, Rect viewport, double delta) {
            AxisLayout? layout = AxesController.GetAxisLayout(axis);
            double viewportLength = layout?.Position.IsVertical() == true ? viewport.Height : viewport.Width;
            return axis.Data.Scroll(delta / viewportLength);
        }

        #endregion Rendering

        #region Layout
        /// <summary>
        /// Measures the Y axes first and then the X axes in what remains, so X axis bands span only
        /// the width left between the Y axes. Each side's outer offset is the larger of the diagram
        /// margin and the axis space. When the margin wins, the axis bands are shifted by the extra
        /// amount so they stay next to the diagram. The viewport is the full size deflated by the
        /// outer offset.
        /// </summary>
        protected override Rect CalculateViewport(Size size) {
            IList<AxisLayout> layoutsX = AxesController.GetAxesXLayouts();
            IList<AxisLayout> layoutsY = AxesController.GetAxesYLayouts();
            Rect availableRect = new Rect(size);
            Rect diagramRect = MeasureAxes(availableRect, layoutsY);
            diagramRect = MeasureAxes(diagramRect, layoutsX);

            // For example, a left margin of 20 with a 35-wide Y axis band gives 35; a margin of 50
            // gives 50.
            Thickness outerOffset = new Thickness(
                Math.Max(DiagramMargin.Left, diagramRect.Left),
                Math.Max(DiagramMargin.Top, diagramRect.Top),
                Math.Max(DiagramMargin.Right, availableRect.Right - diagramRect.Right),
                Math.Max(DiagramMargin.Bottom, availableRect.Bottom - diagramRect.Bottom)
            );

            // Extra space the margin adds beyond the axes on each side: margin 50 against a 35
            // band gives 15, and margin 20 gives 0.
            Thickness additionalOffset = new Thickness(
                Math.Max(0, outerOffset.Left - diagramRect.Left),
                Math.Max(0, DiagramMargin.Top - diagramRect.Top),
                Math.Max(0, DiagramMargin.Right - availableRect.Right + diagramRect.Right),
                Math.Max(0, DiagramMargin.Bottom - availableRect.Bottom + diagramRect.Bottom)
            );

            // Moves each axis band by the extra margin on its side so it follows the diagram's
            // edge.
            void OffsetAxesBounds(IList<AxisLayout> layouts) {
                foreach (AxisLayout layout in layouts) {
                    axesBounds[layout] = layout.Position.Offset(axesBounds[layout], additionalOffset);
                }
            }

            OffsetAxesBounds(layoutsX);
            OffsetAxesBounds(layoutsY);
            return availableRect.Deflate(outerOffset);
        }
        /// <summary>
        /// Arranges every X axis and then every Y axis; it relies on axesBounds, maxLabelSizes and
        /// mappings from the current measure and mapping pass.
        /// </summary>
        protected override void ArrangeElements() {
            var layoutsX = AxesController.GetAxesXLayouts();
            var layoutsY = AxesController.GetAxesYLayouts();
            foreach (var layout in layoutsX) Arrange(layout);
            foreach (var layout in layoutsY) Arrange(layout);
        }
        /// <summary>
        /// Rebuilds all mappings against the current Viewport. The cast requires every axis to be a
        /// LinearAxis and throws InvalidCastException otherwise.
        /// </summary>
        protected override void CreateMapping() {
            mappings.Clear();
            foreach (AxisLayout layout in AxesController.GetAxesXLayouts()) {
                mappings[layout] = ((LinearAxis)layout.Axis).CreateMapping(Viewport, SwapAxes);
            }
            foreach (AxisLayout layout in AxesController.GetAxesYLayouts()) {
                mappings[layout] = ((LinearAxis)layout.Axis).CreateMapping(Viewport, SwapAxes);
            }
        }

        #endregion Layout

        #region IInteractiveDrawingArea

        /// <summary>
        /// Zooms one axis, or all axes when none is given, about the pointer position. |= keeps
        /// every axis zooming even after one has reported a change, and a redraw is requested once
        /// if any changed.
        /// </summary>
        public bool Zoom(Point position, double delta, Axis? axis) {
            bool result = false;
            if (axis == null) {
                foreach (Axis axisElement in AxesController.AllAxes) {
                    result |= Zoom(axisElement, delta, position);
                }
            }
            else {
                result = Zoom(axis, delta, position);
            }
            if (result) {
                RequestDrawing();
            }
            return result;
        }
        /// <summary>
        /// Zooms every axis to the range between two screen points, each converted to a relative
        /// position along that axis.
        /// </summary>
        public bool Zoom(Point p1, Point p2) {
            bool result = false;
            foreach (Axis axisElement in AxesController.AllAxes) {
                double argument1 = GetRelativeToVisualRangePosition(axisElement, p1);
                double argument2 = GetRelativeToVisualRangePosition(axisElement, p2);
                result |= axisElement.Data.ZoomRelative(argument1, argument2);
            }

            if (result) {
                RequestDrawing();
            }
            return result;
        }
        /// <summary>
        /// Zooms about the center of the visual range (0.5); a zero delta returns false without
        /// touching any axis.
        /// </summary>
        public bool Zoom(double delta, Axis? axis = null) {
            bool result = false;
            if (delta != 0) {
                if (axis == null) {
                    foreach (Axis axisElement in AxesController.AllAxes) {
                        result |= axisElement.Data.Zoom(delta, 0.5);
                    }
                }
                else {
                    result = axis.Data.Zoom(delta, 0.5);
                }
            }
            if (result) {
                RequestDrawing();
            }
            return result;
        }
        /// <summary>
        /// Scrolls one axis or all axes; vertical axes take dy and the others, including those
        /// without a layout, take dx.
        /// </summary>
        public bool Scroll(Axis? axis, double dx, double dy) {
            bool result = false;
            if (axis == null) {
                foreach (Axis axisElement in AxesController.AllAxes) {
                    result |= Scroll(axisElement, Viewport, AxesController.GetAxisLayout(axisElement)?.Position.IsVertical() == true ? dy : dx);
                }
            }
            else {
                result = Scroll(axis, Viewport, AxesController.GetAxisLayout(axis)?.Position.IsVertical() == true ? dy : dx);
            }
            if (result) {
                RequestDrawing();
            }
            return result;
        }

        /// <summary>
        /// Resets the zoom on all axes; each reset runs, and a redraw is requested if any of them
        /// changed.
        /// </summary>
        public bool ResetZoom() {
            bool result = false;
            foreach (Axis axisElement in AxesController.AllAxes) {
                    result |= axisElement.Data.ResetZoom();
            }
            if (result) {
                RequestDrawing();
            }
            return result;
        }

        #endregion IInteractiveDrawingArea

        #region ICrosshairSupport

        /// <summary>
        /// Draws crosshair highlights and lines, clipped to the Viewport. For each series label the
        /// renderer mapping is switched to that series' axes, and the highlight is drawn from a
        /// one-point RenderData. The argument and value lines follow, so they paint over the
        /// highlights.
        /// </summary>
        public void RenderCrosshair(IChartRenderer renderer, ICrosshairOptions options, CrosshairViewData data) {
            // Draws one crosshair line per axis label, centered on the label's internal value and
            // spanning the Viewport; its thickness is scaled by the renderer.
            void RenderCrosshairAxes(IReadOnlyList<CrosshairAxisLabelItem> axes, double thickness, Color color) {
                thickness *= renderer.Scale;
                foreach (var axis in axes) {
                    AxisLayout? layout = ChartController.AxesController.GetAxisLayout(axis.Axis);
                    if (layout != null && mappings.TryGetValue(layout, out AxisMapping mapping)) {
                        double point = mapping.InternalToScreen(axis.InternalValue);
                        double offset = layout.Position.IsVertical() ? Viewport.Top : Viewport.Left;
                        Size lineSize = layout.Position.IsVertical() ? new Size(Viewport.Width, thickness) : new Size(thickness, Viewport.Height);
                        Rect lineBounds = layout.Position.Arrange(Viewport, lineSize, point - 0.5 * thickness - offset, 0d);
                        renderer.FillRect(lineBounds, color);
                    }
                }
            }
            using(renderer.PushClip(Viewport)) {
                foreach (var label in data.Series) {
                    SeriesInteraction interaction = ChartController.GetSeriesInteraction(label.Series);
                    AxisLayout? axisX = ChartController.AxesController.GetAxisXLayout(interaction.Group.Key.AxisXKey);
                    AxisLayout? axisY = ChartController.AxesController.GetAxisYLayout(interaction.Group.Key.AxisYKey);
                    if (axisX != null && axisY != null && mappings.TryGetValue(axisX, out AxisMapping? axisXMapping) && mappings.TryGetValue(axisY, out AxisMapping? axisYMapping)) {
                        renderer.Mapping = CartesianDrawingAreaMapping.Create(axisXMapping, axisYMapping, viewport: Viewport, rotated: SwapAxes);
                    }
                    List<double> arguments = new List<double>();
                    List<IList<double>> values = new List<IList<double>>();
                    // All values of a label share one argument, so only the first value's argument
                    // is kept, while each value becomes its own single-element list.
                    foreach (CrosshairSeriesLabelValue labelValue in label.Values.Values) {
                        if(arguments.Count == 0)
                            arguments.Add(labelValue.Position.RefinedArgument);
                        values.Add(new List<double>() { labelValue.Position.RefinedValue });
                    }
                    // The single range (0, 0) covers just the one argument index.
                    RenderData renderData = new RenderData(arguments, values, new List<(int start, int end)>() { (0, 0) }, true);
                    interaction.RenderHighlight(renderer, label.Series, renderData);
                }

                if (options.ShowArgumentLine) {
                    RenderCrosshairAxes(data.AxesX, options.ArgumentLineThickness, options.ArgumentColor);
                }
                if (options.ShowValueLine) {
                    RenderCrosshairAxes(data.AxesY, options.ValueLineThickness, options.ValueColor);
                }
            }
        }
        /// <summary>
        /// Crosshair state is owned by the chart controller; this pane only identifies itself as
        /// the source.
        /// </summary>
        public void UpdateCrosshair(bool show, Point? position = null) {
            ChartController.UpdateCrosshair(this, show, position);
        }

        /// <summary>
        /// Places a crosshair axis label in the axis band, centered on the screen point of its
        /// value. Inverting the position removes the tickmark band from the side facing the
        /// diagram, so the label sits where the regular labels go. It does nothing until a
        /// viewport, band and mapping exist.
        /// </summary>
        public void ArrangeCrosshairLabels(CrosshairAxisLabelItem label) {
            AxisLayout? layout = AxesController.GetAxisLayout(label.Axis);
            if (layout == null || Viewport == default || !axesBounds.TryGetValue(layout, out Rect bounds) || !mappings.TryGetValue(layout, out AxisMapping? mapping)) {
                return;
            }
            if (label.Control != null) {
                double tickmarksLength = layout.Axis.MaxTickmarksLength;
                Rect availableBounds = tickmarksLength > 0 ? layout.Position.Invert().Decrease(bounds, tickmarksLength) : bounds;
                Size labelSize = label.Control.DesiredSize;
                double point = mapping.InternalToScreen(label.InternalValue);
                // Centering: a value at screen 300 with a label 40 wide gives an anchor of 280.
                double anchorY = layout.Position.IsVertical() ? point - 0.5 * labelSize.Height : point - 0.5 * labelSize.Width;
                label.Bounds = layout.Position.ArrangeInside(availableBounds, labelSize, anchorY);
            }
        }

        /// <summary>
        /// Places a crosshair series label at its point's screen position, shifted along the
        /// argument direction by the point's offset. Points outside the Viewport get invisible
        /// bounds.
        /// </summary>
        public void ArrangeCrosshairSeriesLabels(CrosshairSeriesLabelItem label, int indent) {
            AxisLayout? axisX = AxesController.GetAxisXLayout(label.Position.AxisXKey);
            AxisLayout? axisY = AxesController.GetAxisYLayout(label.Position.AxisYKey);
            if (axisX != null && axisY != null && label.Control != null && mappings.TryGetValue(axisX, out AxisMapping? axisXMapping) && mappings.TryGetValue(axisY, out AxisMapping? axisYMapping)) {
                // The offset runs along the argument axis, which is the Y mapping when axes are
                // swapped.
                AxisMapping mapping = SwapAxes ? axisYMapping : axisXMapping;
                // Scale offset in pixels is the mapped difference from 0; the pixel offset is
                // divided by DeviceScale. For example, 100 to 120 gives 20, and 6 pixels at
                // DeviceScale 2 gives 3, for a total of 23.
                double offset = (mapping.InternalToScreen(label.Position.Offset.ScaleOffset) - mapping.InternalToScreen(0)) + label.Position.Offset.PixelOffset / DeviceScale;
                double horizontal = SwapAxes ? 
                    axisYMapping.RefinedToScreen(label.Position.RefinedValue, true):
                    axisXMapping.RefinedToScreen(label.Position.RefinedArgument, true) + offset;
                double vertical = SwapAxes ?
                    axisXMapping.RefinedToScreen(label.Position.RefinedArgument, true) + offset :
                    axisYMapping.RefinedToScreen(label.Position.RefinedValue, true);

                Size labelSize = label.Control.DesiredSize;
                if (Viewport.Contains(new Point(horizontal, vertical))) {
                    label.Bounds = label.Position.RelativePosition.Arrange(Viewport, horizontal, vertical, labelSize, indent);
                }
                else {
                    label.Bounds = LayoutUtils.GetInvisibleBounds(labelSize);
                }
            }
        }

        /// <summary>
        /// Hit-tests axis bands; X axes are checked first and the first band containing the point
        /// wins.
        /// </summary>
        public override AxisLayout? GetAxis(Point position) {
            foreach (AxisLayout layout in AxesController.GetAxesXLayouts()) {
                if (axesBounds.TryGetValue(layout, out Rect bounds) && bounds.Contains(position)) {
                    return layout;
                }
            }
            foreach (AxisLayout layout in AxesController.GetAxesYLayouts()) {
                if (axesBounds.TryGetValue(layout, out Rect bounds) && bounds.Contains(position)) {
                    return layout;
                }
            }
            return null;
        }
        /// <summary>
        /// Builds crosshair data for a pointer inside the Viewport and returns null outside it.
        /// Each axis with a scale map and a mapping gets a label item from the pointer coordinate
        /// along its direction. Series labels are gathered only when a series label mode is set,
        /// and only for series whose X and Y axes both produced an item.
        /// </summary>
        public CrosshairViewData? CalculateCrosshair(ICrosshairOptions options, Point position) {
            if (!Viewport.Contains(position)) {
                return null;
            }

            Dictionary<string, CrosshairAxisLabelItem> axesX = new Dictionary<string, CrosshairAxisLabelItem>();
            Dictionary<string, CrosshairAxisLabelItem> axesY = new Dictionary<string, CrosshairAxisLabelItem>();

            // Items are keyed by the axis's ActualKey; Add throws ArgumentException if two axes in
            // one list share a key.
            void AddAxes(Dictionary<string, CrosshairAxisLabelItem> axesCache, IList<AxisLayout> layouts, double axisPosition) {
                foreach (var layout in layouts) {
                    if (layout.Axis.Data.ScaleTypeMap != null && mappings.TryGetValue(layout, out AxisMapping mapping)) {
                        // The pointer coordinate goes to internal units and then to refined units,
                        // and the crosshair text is formatted from the refined value.
                        double internalValue = mapping.ScreenToInternal(axisPosition);
                        double refinedValue = layout.Axis.ActualScaleOptions.InternalToRefined(internalValue, false);
                        string labelText = layout.AxisData.GetCrosshairText(refinedValue);
                        Color textColor = layout.Axis.AxisType == AxisType.Argument ? options.ArgumentTextColor : options.ValueTextColor;
                        Color lineColor = layout.Axis.AxisType == AxisType.Argument ? options.ArgumentColor : options.ValueColor;
                        CrosshairAxisLabelItem item = new CrosshairAxisLabelItem(
                            layout.Axis,
                            internalValue,
                            refinedValue,
                            labelText,
                            textColor,
                            lineColor
                        );
                        axesCache.Add(layout.Axis.ActualKey, item);
                    }
                }

            }
            // With swapped axes, X axes run vertically and so read the pointer's Y.
            AddAxes(axesX, AxesController.GetAxesXLayouts(), SwapAxes ? position.Y : position.X);
            AddAxes(axesY, AxesController.GetAxesYLayouts(), SwapAxes ? position.X : position.Y);

            List<CrosshairSeriesLabel> seriesLabels = new List<CrosshairSeriesLabel>();
            if (options.SeriesLabelMode != CrosshairSeriesLabelMode.None) {
                foreach (var interaction in ChartController.GetSeriesInteractions()) {
                    SeriesGroup? group = interaction.Group;
                    if (group != null) {
                        if (axesX.TryGetValue(group.Key.AxisXKey, out CrosshairAxisLabelItem? axisX)) {
                            if (axesY.TryGetValue(group.Key.AxisYKey, out CrosshairAxisLabelItem? axisY)) {
                                AxisLayout? axisXLayout = ChartController.AxesController.GetAxisXLayout(group.Key.AxisXKey);
                                AxisLayout? axisYLayout = ChartController.AxesController.GetAxisYLayout(group.Key.AxisYKey);
                                if (axisXLayout != null && axisYLayout != null && mappings.TryGetValue(axisXLayout, out AxisMapping? axisXMapping) && mappings.TryGetValue(axisYLayout, out AxisMapping? axisYMapping)) {
                                    // Series hit-testing uses the same combined mapping
                                    // RenderSeries draws with, so picked points match what is
                                    // shown.
                                    CartesianDrawingAreaMapping mapping = CartesianDrawingAreaMapping.Create(axisXMapping, axisYMapping, viewport: Viewport, rotated: SwapAxes);
                                    seriesLabels.AddRange(interaction.GetCrosshairData(axisX, axisY, mapping, options.MaxPickDistance));
                                }
                            }
                        }
                    }
                }
            }
            return new CrosshairViewData(axesX.Values.ToList(), axesY.Values.ToList(), seriesLabels, position, options);
        }
        #endregion ICrosshairSupport

        /// <summary>
        /// Returns null for an axis that has no mapping yet, such as before CreateMapping runs.
        /// </summary>
        public AxisMapping? GetMapping(AxisLayout layout) {
            if (!mappings.ContainsKey(layout))
                return null;
            return mappings[layout];
        }

        /// <summary>
        /// Lazily yields the elements of every X axis layout and then every Y axis layout.
        /// </summary>
        public override IEnumerable<IDrawingAreaElement> GetElements() {
            foreach (AxisLayout layout in AxesController.GetAxesXLayouts())
                foreach (IDrawingAreaElement element in layout.GetElements())
                    yield return element;
            foreach (AxisLayout layout in AxesController.GetAxesYLayouts())
                foreach (IDrawingAreaElement element in layout.GetElements())
                    yield return element;
        }
        /// <summary>
        /// Paint order sets the layering: background and border, then all grids, then axis lines
        /// and tickmarks. After that, under a Viewport clip, come behind-strips, behind-lines,
        /// series, and finally front strips and front lines. The grid's isFirst flag is the index
        /// within each X or Y list.
        /// </summary>
        public override void Render(IChartRenderer renderer) {
            RenderBackgroundAndBorder(renderer);
            IList<AxisLayout> layoutsX = AxesController.GetAxesXLayouts();
            IList<AxisLayout> layoutsY = AxesController.GetAxesYLayouts();

            for (int i = 0; i < layoutsX.Count; i++) {
                RenderAxisGrid(renderer, layoutsX[i], i == 0);
            }
            for (int i = 0; i < layoutsY.Count; i++) {
                RenderAxisGrid(renderer, layoutsY[i], i == 0);
            }

            for (int i = 0; i < layoutsX.Count; i++) {
                RenderAxis(renderer, layoutsX[i]);
            }
            for (int i = 0; i < layoutsY.Count; i++) {
                RenderAxis(renderer, layoutsY[i]);
            }

            using (renderer.PushClip(Viewport)) {
                RenderStrips(renderer, layoutsX, true);
                RenderStrips(renderer, layoutsY, true);
                RenderConstantLines(renderer, layoutsX, true);
                RenderConstantLines(renderer, layoutsY, true);
                RenderSeries(renderer);
                RenderStrips(renderer, layoutsX, false);
                RenderStrips(renderer, layoutsY, false);
                RenderConstantLines(renderer, layoutsX, false);
                RenderConstantLines(renderer, layoutsY, false);
            }
        }
        /// <summary>
        /// Fills the zoom selection, clipped to the Viewport; nothing is drawn without a
        /// SelectionColor. Without an axis it fills the rectangle spanned by the two points:
        /// (200,40) and (120,90) give x 120, y 40, width 80, height 50. With an axis it fills a
        /// full-height band between the x values, or a full-width band between the y values for a
        /// vertical axis.
        /// </summary>
        public override void RenderZoomRect(IChartRenderer renderer, ZoomRectViewData data) {
            if (DrawingArea.SelectionColor == null)
                return; ;
            using (renderer.PushClip(Viewport)) {
                Rect rect;
                if (data.Axis == null) {
                    rect = new Rect(Math.Min(data.P1.X, data.P2.X), Math.Min(data.P1.Y, data.P2.Y), Math.Abs(data.P2.X - data.P1.X), Math.Abs(data.P2.Y - data.P1.Y));

                }
                else {
                    AxisLayout? layout = AxesController.GetAxisLayout(data.Axis);
                    // An axis with no layout is treated as horizontal.
                    if (layout?.Position.IsVertical() != true) {
                        rect = new Rect(Math.Min(data.P1.X, data.P2.X), Viewport.Top, Math.Abs(data.P2.X - data.P1.X), Viewport.Height);
                    }
                    else {
                        rect = new Rect(Viewport.Left, Math.Min(data.P1.Y, data.P2.Y), Viewport.Width, Math.Abs(data.P2.Y - data.P1.Y));
                    }
                }
                renderer.FillRect(rect, DrawingArea.SelectionColor.Value);
            }
        }
        /// <summary>
        /// Pointer hit-test against the plot area only; axis bands are handled by GetAxis.
        /// </summary>
        public override bool InViewport(Point position) {
            return Viewport.Contains(position);
        }
    }
}
