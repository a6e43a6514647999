/*
 * Drawing abstraction for chart visuals: fill and outline primitives for rectangles, circles,
 * arcs, rings and lines, batched methods that take a RenderData set, and image drawing. Mapping
 * holds the drawing-area mapping that callers use for coordinate conversion and can be replaced.
 * Scale exposes a scale factor. Scoped state changes such as clipping and antialiasing are
 * returned as IDisposable handles.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts;
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IChartRenderer {
    double Scale { get; }
    IDrawingAreaMapping Mapping { get; set; }

    void FillRect(Rect rect, Color color);
    void FillCircle(Point center, double radius, Color color);
    void FillArc(Point center, double radius, double angle, Point p1, Point p2, SweepDirection sweepDirection, Color color);
    void FillRing(Point center, double radiusMin, double radiusMax, Color color);
    /// <summary>
    /// Batch variants draw many items from a single RenderData in one call rather than one call per
    /// point.
    /// </summary>
    void FillRects(RenderData data, Color color, double size);
    void FillSortedStrip(RenderData data, Color color);

    void DrawRect(Rect rect, Color color, double thickness);
    void DrawCircle(Point center, double radius, Color color, double thickness);
    void DrawArc(double radius, double angle, Point p1, Point p2, SweepDirection sweepDirection, Color color, double thickness);
    void DrawLine(Point p1, Point p2, Color color, double thickness);
    void DrawSortedLines(RenderData data, Color color, double thickness);
    void DrawNotSortedLines(RenderData data, Color color, double thickness);
    void DrawImage(Rect rect, IImage image);
    void DrawImages(RenderData data, IImage image, double size);

    /// <summary>
    /// Each returns an IDisposable, so a using block limits the state change to its scope.
    /// </summary>
    IDisposable DisableAntialiasing();
    IDisposable PushClip(Rect clipRect);
    IDisposable PushClip(Geometry clipGeometry);
}
