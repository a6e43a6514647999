/*
 * Represents one font family as a list of fontconfig faces and turns a weight, stretch and style
 * request into a FreeType font. The first read of AvailableFonts opens each face once at size 10
 * with no simulations to read its GDI family name, then disposes it, and the built list is kept
 * for later reads. CreateFont asks FontMatcher for the first matching face and the simulations it
 * needs. It then rewrites the descriptor so that a simulated bold or oblique reports Bold or
 * Oblique. Dispose releases every held face.
 */
using System;
using System.Collections.Generic;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux;

public class FontConfigFontFamily : IFontFamily
{
    private readonly IList<FontConfigFont> fonts;

    private readonly Lazy<IEnumerable<(FontDescriptor, string)>> availableFonts;

    public string FamilyName { get; }

    public IEnumerable<(FontDescriptor, string)> AvailableFonts => availableFonts.Value;

    public FontConfigFontFamily(string familyName, IList<FontConfigFont> fonts)
    {
        FamilyName = familyName;
        this.fonts = fonts;
        // Lazy defers opening each face until AvailableFonts is first read, so constructing a
        // family costs no file access.
        availableFonts = new Lazy<IEnumerable<(FontDescriptor, string)>>(BuildAvailableFontsList);
    }

    private IEnumerable<(FontDescriptor, string)> BuildAvailableFontsList()
    {
        var count = fonts.Count;
        var list = new List<(FontDescriptor, string)>(count);
        for (var i = 0; i < count; i++)
        {
            var fontConfigFont = fonts[i];
            var descriptor = fontConfigFont.Descriptor;
            // The font is opened only to read its name, and the using block disposes it at once.
            using (var font = FreeTypeFont.Create(fontConfigFont.Pattern, descriptor, 10f, FontSimulations.None))
                list.Add((descriptor, font.GDIFontName));
        }

        return list;
    }

    public IFontInfo CreateFont(float fontSize, FontWeight weight, FontStretch stretch, GraphicsFontStyle style)
    {
        (FontConfigFont matchedFont, FontSimulations simulations) result = FontMatcher.GetFirstMatchingFont(fonts, weight, stretch, style);
        FontConfigFont font = result.matchedFont;
        FontSimulations simulations = result.simulations;
        FontDescriptor fontDesc = font.Descriptor;
        // A nonzero value means at least one simulation flag is set. Style and weight are kept
        // from the face unless that particular flag is simulated; for example, Bold alone keeps
        // the face's style and reports FontWeight.Bold.
        if (simulations != 0)
            fontDesc = new FontDescriptor(fontDesc.FamilyName, (simulations & FontSimulations.Oblique) != 0 ? GraphicsFontStyle.Oblique : font.Style, (simulations & FontSimulations.Bold) != 0 ? FontWeight.Bold : font.Weight, fontDesc.Stretch);
        return FreeTypeFont.Create(font.Pattern, fontDesc, fontSize, simulations);
    }

    public void Dispose()
    {
        foreach (FontConfigFont fontConfigFont in this.fonts)
            fontConfigFont.Dispose();
    }
}
