/*
 * Collects glyph runs into a Skia text blob and decoration lines into a list, scaling every
 * coordinate by scaleFactor. GetBlob builds the blob from the runs added so far, so it is called
 * after the DrawGlyphRun calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.Drawing.Internal;
using SkiaSharp;

namespace Zenlavo.Drawing.Skia.Internal {
    public class SkiaTextRenderer : ITextRenderer {
        public IList<TextDecorationLine> Decorations { get; } = new List<TextDecorationLine>();

        readonly SKTextBlobBuilder blobBuilder;
        readonly SKFont font;
        readonly float scaleFactor;

        public SkiaTextRenderer(SKFont font, float scaleFactor) {
            this.font = font;
            this.scaleFactor = scaleFactor;
            blobBuilder = new SKTextBlobBuilder();
        }
        public void DrawGlyphRun(float x, float y, IList<Cluster> clusters) {
            var glyphCount = clusters.Sum(r => r.Glyphs.Count);
            var glyphs = new ushort[glyphCount];
            var points = new SKPoint[glyphCount];
            var j = 0;
            // Glyphs are placed left to right: each sits at x plus its offset, then x advances in
            // unscaled units; x 10, advances 5 and 6 and scale 2 put the glyphs at 20 and 30.
            foreach(var item in clusters.SelectMany(s => s.Glyphs)) {
                glyphs[j] = item.Index; // SkiaSharp cannot work with 32bit indices
                var offset = item.Offset;
                // The vertical offset is subtracted, so a positive offset moves the glyph up on
                // Skia's downward y axis.
                points[j] = new SKPoint((x + offset.HorizontalOffset) * scaleFactor, (y - offset.VerticalOffset) * scaleFactor);
                x += item.HorizontalAdvance;
                ++j;
            }
            blobBuilder.AddPositionedRun(glyphs, font, points);
        }
        public void DrawLine(TextDecorationLine line) {
            // All four values are scaled, the line width included.
            Decorations.Add(new TextDecorationLine(line.StartX * scaleFactor, line.EndX * scaleFactor, line.TopY * scaleFactor, line.LineWidth * scaleFactor));
        }
        public void Dispose() {
            blobBuilder.Dispose();
        }

        public SKTextBlob GetBlob() {
            return blobBuilder.Build();
        }
    }
}
