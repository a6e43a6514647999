/*
 * Wraps an SVG source as an Avalonia custom draw operation. Render leases the Skia canvas, turns
 * the opacity into the alpha of a paint and draws the picture through that paint. Equals lets the
 * renderer tell whether a new operation differs from the previous one in source, opacity or
 * bounds.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Rendering.SceneGraph;
using Avalonia.Skia;
using Avalonia.Svg.Skia;
using SkiaSharp;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    /// <summary>
    /// Draws an SVG picture with the given opacity (0 to 1) on the Skia canvas; the caller's
    /// transform places and scales it.
    /// </summary>
    internal class MySvgCustomDrawOperation : ICustomDrawOperation {
        readonly SvgSource source;
        readonly double opacity;

        public MySvgCustomDrawOperation(Rect bounds, SvgSource source, double opacity) {
            Bounds = bounds;
            this.source = source;
            this.opacity = opacity;
        }
        public Rect Bounds { get; }
        public void Dispose() {
        }
        public bool Equals(ICustomDrawOperation other) {
            // The sources are compared with ==, so two operations over different SvgSource objects
            // never count as equal, even if they hold the same picture.
            return other is MySvgCustomDrawOperation op && op.source == source && op.opacity == opacity && op.Bounds == Bounds;
        }
        public bool HitTest(Point p) => Bounds.Contains(p);
        public void Render(ImmediateDrawingContext context) {
            var picture = source?.Picture;
            // Draws nothing until the source has a picture.
            if(picture == null) return;
            var leaseFeature = context.TryGetFeature<ISkiaSharpApiLeaseFeature>();
            // Without the Skia lease feature, for example on a non-Skia backend, nothing is drawn.
            if(leaseFeature == null) return;
            using var lease = leaseFeature.Lease();
            var canvas = lease.SkCanvas;
            // Opacity 0.5 gives 127.5, which rounds to 128. Out-of-range values are clamped first,
            // so 1.7 gives 255 and -0.2 gives 0.
            byte alpha = (byte)Math.Round(Math.Clamp(opacity, 0, 1) * 255);
            using var paint = new SKPaint { Color = new SKColor(0, 0, 0, alpha) };
            // Save and Restore bracket the draw so the leased canvas goes back in the state it was
            // in.
            canvas.Save();
            canvas.DrawPicture(picture, paint);
            canvas.Restore();
        }
    }
}
