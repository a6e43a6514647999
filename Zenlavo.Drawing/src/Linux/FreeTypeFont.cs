/*
 * Wraps one face of a memory-mapped font file as a FreeType face and derives what text layout
 * needs from it: font-wide metrics in design units, per-glyph side bearings, a family name from
 * the name table, HarfBuzz shaping and a Skia typeface. The constructor computes Metrics and
 * GDIFontName eagerly. The shaper and Skia typeface are built on first use over the same face or
 * bytes. Glyph metrics are cached per glyph id. Dispose releases the lazily created objects, then
 * the face, then the file data.
 */
using System;
using System.Collections.Generic;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;
using SkiaSharp;

namespace Zenlavo.Drawing.Linux;

public class FreeTypeFont : IFont, IFontInfo, IDisposable
{
    private readonly ValueWrapper<IFontFileData> fontFileData;

    private readonly FT_Face fontFace;

    private readonly ushort unitsPerEm;

    private readonly int faceIndex;

    private readonly Lazy<LinuxTextShaper> shaper;

    private readonly Lazy<SKTypeface> skiaTypeface;

    /// <summary>
    /// Filled by GetGlyphDesignMetrics and never cleared, so each glyph id is loaded from FreeType
    /// at most once per font.
    /// </summary>
    private readonly IDictionary<ushort, GlyphMetrics> glyphMetricsCache = new Dictionary<ushort, GlyphMetrics>();

    /// <summary>
    /// Maps the eleven named weight steps to fontconfig weight constants; any other value becomes
    /// REGULAR.
    /// </summary>
    private static FcWeight ConvertWeight(FontWeight fontWeight)
    {
        FcWeight result;
        switch (fontWeight)
        {
            case FontWeight.Verythin:
                result = FcWeight.THIN;
                break;
            case FontWeight.Thin:
                result = FcWeight.EXTRALIGHT;
                break;
            case FontWeight.Light:
                result = FcWeight.LIGHT;
                break;
            case FontWeight.Semilight:
                result = FcWeight.DEMILIGHT;
                break;
            case FontWeight.Normal:
                result = FcWeight.REGULAR;
                break;
            case FontWeight.Medium:
                result = FcWeight.MEDIUM;
                break;
            case FontWeight.Semibold:
                result = FcWeight.DEMIBOLD;
                break;
            case FontWeight.Bold:
                result = FcWeight.BOLD;
                break;
            case FontWeight.Thick:
                result = FcWeight.EXTRABOLD;
                break;
            case FontWeight.Black:
                result = FcWeight.BLACK;
                break;
            case FontWeight.Extrablack:
                result = FcWeight.EXTRABLACK;
                break;
            default:
                result = FcWeight.REGULAR;
                break;
        }

        return result;
    }

    /// <summary>
    /// Unknown styles fall back to ROMAN, the upright slant.
    /// </summary>
    private static FcSlant ConvertStyle(GraphicsFontStyle fontStyle) =>
        fontStyle switch
        {
            GraphicsFontStyle.Normal => FcSlant.ROMAN,
            GraphicsFontStyle.Italic => FcSlant.ITALIC,
            GraphicsFontStyle.Oblique => FcSlant.OBLIQUE,
            _ => FcSlant.ROMAN,
        };

    /// <summary>
    /// Looks the file up by path in the shared file cache and opens the face at the pattern's index
    /// within it.
    /// </summary>
    public static FreeTypeFont Create(FcPattern pattern, FontDescriptor descriptor, float fontSize, FontSimulations simulations)
    {
        return new FreeTypeFont(FontFileCache.Instance.GetOrCreate(pattern.FontFilePath, null), pattern.Index, fontSize, descriptor, simulations);
    }

    /// <summary>
    /// Reads the native face record again on every access, so glyph slot values reflect the most
    /// recent FT_Load_Glyph call.
    /// </summary>
    private FT_FaceRec FaceData => System.Runtime.InteropServices.Marshal.PtrToStructure<FT_FaceRec>(fontFace.DangerousGetHandle());

    public FontMetrics Metrics { get; }

    public SKTypeface SkiaTypeface => skiaTypeface.Value;

    public GraphicsFontStyle Style => Descriptor.Style;

    public FontSimulations Simulations { get; }

    public float FontSize { get; set; }

    public FontDescriptor Descriptor { get; }

    public string GDIFontName { get; }

    public FreeTypeFont(ValueWrapper<IFontFileData> fontFileData, int faceIndex, float fontSize, FontDescriptor descriptor, FontSimulations simulations)
    {
        this.fontFileData = fontFileData;
        this.faceIndex = faceIndex;
        // The face reads straight from the mapped bytes, so the file data must outlive it; Dispose
        // releases them in that order.
        this.fontFace = new FT_Face(fontFileData.Value.Pointer, fontFileData.Value.Size, faceIndex);
        this.unitsPerEm = (ushort)FaceData.Units_per_EM;
        this.FontSize = fontSize;
        // The character size comes from units-per-em at default resolution, not from FontSize.
        FreeTypeInterop.FT_Set_Char_Size(this.fontFace, this.unitsPerEm, this.unitsPerEm, 0U, 0U);
        this.shaper = new Lazy<LinuxTextShaper>(() => new LinuxTextShaper(new hb_font(this.fontFace), this.unitsPerEm, this));
        // The Skia typeface is created over the same mapped memory and face index as the FreeType
        // face.
        this.skiaTypeface = new Lazy<SKTypeface>(() => SKTypeface.FromData(SKData.Create(fontFileData.Value.Pointer, fontFileData.Value.Size), faceIndex));
        this.Descriptor = descriptor;
        this.Simulations = simulations;
        // BuildMetrics relies on unitsPerEm being set first. GDIFontName falls back to the
        // descriptor's family name when no suitable name record is found.
        this.Metrics = BuildMetrics();
        this.GDIFontName = GetGDIName() ?? descriptor.FamilyName;
    }

    public IEnumerable<Cluster> ShapeText(string text) => shaper.Value.ShapeText(text);

    /// <summary>
    /// Returns one entry per input glyph, in order and including duplicates. A glyph not yet cached
    /// is loaded once and stored for later calls.
    /// </summary>
    public IList<GlyphMetrics> GetGlyphDesignMetrics(IEnumerable<ushort> glyphs)
    {
        List<GlyphMetrics> list = new List<GlyphMetrics>();
        foreach (ushort glyph in glyphs)
        {
            GlyphMetrics glyphMetrics;
            if (!glyphMetricsCache.TryGetValue(glyph, out glyphMetrics))
            {
                glyphMetrics = GetGlyphMetrics(glyph);
                glyphMetricsCache.Add(glyph, glyphMetrics);
            }

            list.Add(glyphMetrics);
        }

        return list;
    }

    /// <summary>
    /// Copies the entire mapped file, not only this face, into a managed array together with the
    /// face index, so the result does not depend on this font staying alive.
    /// </summary>
    public Zenlavo.Drawing.Internal.FontFileData GetFontFileData()
    {
        int size = fontFileData.Value.Size;
        byte[] data = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(fontFileData.Value.Pointer, data, 0, size);
        return new Zenlavo.Drawing.Internal.FontFileData(data, faceIndex);
    }

    public void Dispose()
    {
        // The IsValueCreated checks avoid building the shaper or typeface only to dispose it.
        if (shaper.IsValueCreated)
            shaper.Value.Dispose();
        if (skiaTypeface.IsValueCreated)
            skiaTypeface.Value.Dispose();
        fontFace.Dispose();
        fontFileData.Dispose();
    }

    private GlyphMetrics GetGlyphMetrics(ushort glyphCode)
    {
        // NO_SCALE loads the glyph in font design units, without hinting.
        FreeTypeInterop.FT_Load_Glyph(fontFace, glyphCode, FT_LOAD.NO_SCALE);
        FT_Glyph_Metrics metrics = FaceData.Glyph.Value.Metrics;
        // Example: advance 600, left bearing 50 and width 500 give a right side bearing of 600 -
        // (50 + 500) = 50. The last argument passed on is true when the width is zero.
        var rightSideBearing = metrics.HoriAdvanceInt - (metrics.HoriBearingXInt + metrics.WidthInt);
        return new GlyphMetrics(metrics.HoriBearingXInt, rightSideBearing, metrics.WidthInt == 0);
    }

    /// <summary>
    /// Scans the name table for family-name records. A Microsoft-platform US English entry is
    /// returned at once, decoded as UTF-16 big-endian. Otherwise the last Macintosh Roman English
    /// entry, decoded as UTF-8, is kept. The method returns null if neither kind is found.
    /// </summary>
    private string GetGDIName()
    {
        uint nameCount = FreeTypeInterop.FT_Get_Sfnt_Name_Count(fontFace);
        string result = null;
        for (uint nameIndex = 0U; nameIndex < nameCount; nameIndex++)
        {
            FT_SfntName sfntName = FreeTypeInterop.FT_Get_Sfnt_Name(fontFace, nameIndex);
            if (sfntName.NameId == TT_NAME_ID.FONT_FAMILY)
            {
                if (sfntName.PlatformId == TT_PLATFORM.MICROSOFT && sfntName.MsLanguageId == TT_MS_LANGID.ENGLISH_UNITED_STATES)
                {
                    return sfntName.GetValue(System.Text.Encoding.BigEndianUnicode);
                }

                if (sfntName.PlatformId == TT_PLATFORM.MACINTOSH && sfntName.MacLanguageId == TT_MAC_LANGID.ENGLISH && sfntName.MacEncodingId == TT_MAC_ID.ROMAN)
                    result = sfntName.GetValue(System.Text.Encoding.UTF8);
            }
        }

        return result;
    }

    private FontMetrics BuildMetrics()
    {
        FT_FaceRec faceData = FaceData;
        // Metrics come from the OS/2 table when it is usable, otherwise from the FreeType face
        // record further down.
        TT_OS2? sfntTable = GetSfntTable<TT_OS2>(FT_Sfnt_Tag.OS2);
        int underlineThickness = faceData.Underline_thickness;
        // FreeType marks a missing OS/2 table with version 0xFFFF, so that case also takes the
        // face-record fallback.
        if (sfntTable.HasValue && sfntTable.Value.Version != ushort.MaxValue)
        {
            int ascent;
            int descent;
            int lineSpacing;
            // Bit 7 (value 128) of fsSelection is USE_TYPO_METRICS. Example: typo ascender 800,
            // descender -200 and line gap 90 give ascent 800, descent 200 and line spacing 1090.
            if ((sfntTable.Value.FsSelection & 128) != 0)
            {
                ascent = sfntTable.Value.TypoAscender;
                descent = -sfntTable.Value.TypoDescender;
                int height = ascent + descent;
                lineSpacing = height + sfntTable.Value.TypoLineGap;
            }
            else
            {
                // Without the typo flag, the Windows ascent and descent are used. Line spacing is
                // the larger of the hhea line height and their sum; for example, hhea 900 - (-300)
                // + 0 = 1200 against 1000 + 250 = 1250 gives 1250.
                ascent = sfntTable.Value.WinAscent;
                descent = sfntTable.Value.WinDescent;
                TT_HoriHeader? hheaTable = GetSfntTable<TT_HoriHeader>(FT_Sfnt_Tag.HHEA);
                if (hheaTable.HasValue)
                    lineSpacing = System.Math.Max(hheaTable.Value.Ascender - hheaTable.Value.Descender + hheaTable.Value.LineGap, ascent + descent);
                else
                    lineSpacing = (short)faceData.Height;
            }

            int strikeoutSize = sfntTable.Value.StrikeoutSize;
            int strikeoutPosition = sfntTable.Value.StrikeoutPosition;
            int capHeight;
            // The cap height field exists only from OS/2 version 2 onward. Older tables use the
            // top of the 'H' outline, or the ascent if the font has no H.
            if (sfntTable.Value.Version > 1)
                capHeight = sfntTable.Value.CapHeight;
            else
                capHeight = GetCBoxForLetter('H')?.YMax.AsInt() ?? ascent;
            // Shifts the underline position by half the thickness using integer division; position
            // -100 and thickness 50 give -75.
            int underlinePosition = faceData.Underline_position + underlineThickness / 2;
            return new FontMetrics(lineSpacing, ascent, descent, strikeoutSize, strikeoutPosition, underlinePosition, faceData.Underline_thickness, this.unitsPerEm, capHeight);
        }

        // Fallback without a usable OS/2 table: values come from the face record, and the
        // strikeout is as thick as the underline. It sits at 40% of the ascender, so an ascender
        // of 1000 gives a strikeout position of 400.
        var ascender = (short)faceData.Ascender;
        var descender = -(short)faceData.Descender;
        var lineHeight = (short)faceData.Height;
        var strikeSize = underlineThickness;
        var strikePosition = (int)((short)faceData.Ascender * 0.4f);
        var letterCapHeight = GetCBoxForLetter('H')?.YMax.AsInt() ?? ascender;
        var underlineOffset = faceData.Underline_position + underlineThickness / 2;
        return new FontMetrics(lineHeight, ascender, descender, strikeSize, strikePosition, underlineOffset, faceData.Underline_thickness, this.unitsPerEm, letterCapHeight);
    }

    /// <summary>
    /// Returns the control box of the letter's unscaled outline, or null when the font maps the
    /// letter to glyph index 0, meaning it has no glyph for it.
    /// </summary>
    private FT_BBox? GetCBoxForLetter(char letter)
    {
        uint glyphIndex = FreeTypeInterop.FT_Get_Char_Index(fontFace, letter);
        if (glyphIndex == 0U)
            return null;
        FreeTypeInterop.FT_Load_Glyph(fontFace, glyphIndex, FT_LOAD.NO_SCALE);
        FT_Outline outline = FaceData.Glyph.Value.Outline;
        return FreeTypeInterop.FT_Outline_Get_CBox(ref outline);
    }

    /// <summary>
    /// Returns null when FreeType has no such table; otherwise copies the native struct into a
    /// managed value.
    /// </summary>
    private T? GetSfntTable<T>(FT_Sfnt_Tag tag) where T : struct
    {
        nint ptr = FreeTypeInterop.FT_Get_Sfnt_Table(fontFace, tag);
        if (ptr == IntPtr.Zero)
            return null;
        return System.Runtime.InteropServices.Marshal.PtrToStructure<T>(ptr);
    }
}
