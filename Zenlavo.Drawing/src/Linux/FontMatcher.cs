using System;
using System.Collections.Generic;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux;

/// <summary>
/// Picks the face of a family nearest to the requested weight, stretch and style, and says which
/// styling has to be simulated because the family has no such face.
/// </summary>
public static class FontMatcher
{
    public static (FontConfigFont, FontSimulations) GetFirstMatchingFont(IList<FontConfigFont> fonts, FontWeight weight, FontStretch stretch, GraphicsFontStyle style)
    {
        FontConfigFont best = null;
        long bestScore = long.MaxValue;
        foreach (var font in fonts)
        {
            long score = StyleDistance(font.Style, style) * 1000000L
                + Math.Abs((int)font.Stretch - (int)stretch) * 10000L
                + WeightDistance(font.Weight, weight);
            if (score < bestScore)
            {
                bestScore = score;
                best = font;
            }
        }
        var simulations = FontSimulations.None;
        if (best == null)
            return (best, simulations);
        if (weight >= FontWeight.SemiBold && best.Weight < FontWeight.SemiBold)
            simulations |= FontSimulations.Bold;
        if (style != GraphicsFontStyle.Normal && best.Style == GraphicsFontStyle.Normal)
            simulations |= FontSimulations.Oblique;
        return (best, simulations);
    }

    // An italic face serves an oblique request and the other way round before an upright one does.
    static int StyleDistance(GraphicsFontStyle fontStyle, GraphicsFontStyle requested)
    {
        if (fontStyle == requested)
            return 0;
        if (fontStyle != GraphicsFontStyle.Normal && requested != GraphicsFontStyle.Normal)
            return 1;
        return 2;
    }

    // Lighter requests prefer lighter faces and heavier requests heavier faces (CSS font matching).
    static int WeightDistance(FontWeight fontWeight, FontWeight requested)
    {
        int diff = (int)fontWeight - (int)requested;
        if (diff == 0)
            return 0;
        bool heavierWanted = requested > FontWeight.Medium;
        bool wrongSide = heavierWanted ? diff < 0 : diff > 0;
        return Math.Abs(diff) + (wrongSide ? 1000 : 0);
    }
}
