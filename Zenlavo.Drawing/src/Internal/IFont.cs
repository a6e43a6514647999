/*
 * Extends font info with a style, a SkiaSharp typeface, shaping of text into clusters, and design
 * metrics for given glyph indices.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace Zenlavo.Drawing.Internal {
    public interface IFont : IFontInfo {
        GraphicsFontStyle Style { get; }
        SKTypeface SkiaTypeface { get; }

        IEnumerable<Cluster> ShapeText(string text);
        IList<GlyphMetrics> GetGlyphDesignMetrics(IEnumerable<ushort> glyphs);
    }
}
