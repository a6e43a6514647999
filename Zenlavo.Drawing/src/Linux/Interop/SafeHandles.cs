/*
 * Wraps fontconfig objects as SafeHandles whose ReleaseHandle calls the matching destroy wrapper,
 * so native memory is freed on Dispose or finalization. FcPattern builds queries, matches them
 * against a configuration, and reads font properties, converting fontconfig width, slant and
 * weight codes into the library's enums. FcObjectSet chooses which properties a listing returns.
 * FcFontSet.GetFonts turns a listing into FontConfigFont objects, duplicating each accepted
 * pattern so that it outlives the set. A typical flow creates a pattern and an object set, calls
 * FcFontSet.FromPattern, and then calls GetFonts.
 */
using Zenlavo.Drawing.Linux.Interop;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop
{
    public class FcConfig : SafeHandleZeroIsInvalid
    {
        /// <summary>
        /// Created once during the type's static initialization and shared by the parameterless
        /// Match overload.
        /// </summary>
        public static FcConfig Instance { get; } = FontConfigInterop.FcInitLoadConfigAndFonts();

        /// <summary>
        /// Private, so instances only come from native calls that return a handle.
        /// </summary>
        private FcConfig() { }


        protected override bool ReleaseHandle()
        {
            FontConfigInterop.FcConfigDestroy(handle);
            return true;
        }
    }

    public class FcFontSet : SafeHandleZeroIsInvalid
    {
        /// <summary>
        /// IntPtr.Zero lists fonts against fontconfig's current configuration. FcFontList returns
        /// patterns holding only the properties named in the object set, so the set must include
        /// fontformat and outline or GetFonts throws.
        /// </summary>
        public static FcFontSet FromPattern(FcPattern pattern, FcObjectSet properties)
         => FontConfigInterop.FcFontList(IntPtr.Zero, pattern, properties); 

        private FcFontSet() { }

        public IList<FontConfigFont> GetFonts()
        {
            // Reads the native FcFontSet header: nfont is the number of filled entries, sfont is
            // the allocated capacity, and fonts points to an array of pattern pointers.
            var fontSet = Marshal.PtrToStructure<_FcFontSet>(handle);
            var result = new List<FontConfigFont>(fontSet.nfont);
            for (int i = 0; i < fontSet.nfont; i++)
            {
                // Entry i sits at i times the pointer size in that array. Each entry is duplicated
                // because the original belongs to this set and is freed with it.
                var font = FontConfigInterop.FcPatternDuplicate(Marshal.ReadIntPtr(fontSet.fonts, Marshal.SizeOf<IntPtr>() * i));
                var fontFormat = font.FontFormat;
                // Only TrueType or CFF patterns that have an outline are kept; every other
                // duplicate is disposed at once. Reading FontFormat or Outline throws when the
                // property is missing.
                if (fontFormat == "TrueType" || fontFormat == "CFF")
                {
                    if (font.Outline)
                        result.Add(new FontConfigFont(font));
                    else
                        font.Dispose();
                } else
                    font.Dispose();
            }
            return result;
        }

        protected override bool ReleaseHandle()
        {
            FontConfigInterop.FcFontSetDestroy(handle);
            return true;
        }

        /// <summary>
        /// Sequential layout that matches the field order of the native struct.
        /// </summary>
        private struct _FcFontSet
        {
            public int nfont;
            public int sfont;
            public IntPtr fonts;
        }
    }
    public class FcObjectSet : SafeHandleZeroIsInvalid
    {

        public static FcObjectSet Create() => FontConfigInterop.FcObjectSetCreate();

        private FcObjectSet() { }

        public void Add(string propertyName) => FontConfigInterop.FcObjectSetAdd(this, propertyName);

        protected override bool ReleaseHandle()
        {
            FontConfigInterop.FcObjectSetDestroy(handle);
            return true;
        }
    }
    public class FcPattern : SafeHandleZeroIsInvalid
    {
        /// <summary>
        /// Property names used as keys in fontconfig patterns.
        /// </summary>
        public const string FC_FAMILY = "family";
        public const string FC_SLANT = "slant";
        public const string FC_WEIGHT = "weight";
        public const string FC_WIDTH = "width";
        public const string FC_FILE = "file";
        public const string FC_SCALABLE = "scalable";
        public const string FC_INDEX = "index";
        public const string FC_FONTFORMAT = "fontformat";
        public const string FC_OUTLINE = "outline";

        /// <summary>
        /// Produces the strings that fontconfig stores under fontformat; any enum value outside the
        /// listed cases throws ArgumentException.
        /// </summary>
        private static string GetFontFormatName(FcFontFormat format)
        {
            return format switch
            {
                FcFontFormat.TrueType => "TrueType",
                FcFontFormat.Type1 => "Type 1",
                FcFontFormat.BDF => "BDF",
                FcFontFormat.PCF => "PCF",
                FcFontFormat.Type42 => "Type 42",
                FcFontFormat.CIDType1 => "CID Type 1",
                FcFontFormat.CFF => "CFF",
                FcFontFormat.PFR => "PFR",
                FcFontFormat.WindowsFNT => "Windows FNT",
                _ => throw new ArgumentException(nameof(format))
            };
        }

        public static FcPattern FromFamilyName(string name) => FontConfigInterop.FcNameParse(name);

        public static FcPattern Create() => FontConfigInterop.FcPatternCreate();

        public string Family => GetString(FC_FAMILY);
        /// <summary>
        /// Width, slant and weight fall back to normal, roman and regular when the pattern lacks
        /// them. Family, FontFilePath, Index, FontFormat and Outline throw instead.
        /// </summary>
        public Internal.FontStretch Stretch => ConvertStretch((FcWidth)GetInt(FC_WIDTH, (int)FcWidth.NORMAL));
        public Internal.GraphicsFontStyle Style => ConvertStyle((FcSlant)GetInt(FC_SLANT, (int)FcSlant.ROMAN));
        public Internal.FontWeight Weight => ConvertWeight((FcWeight)GetInt(FC_WEIGHT, (int)FcWeight.REGULAR));
        public string FontFilePath => GetString(FC_FILE);
        public int Index => GetInt(FC_INDEX);
        public string FontFormat => GetString(FC_FONTFORMAT);
        public bool Outline => GetBool(FC_OUTLINE);

        private FcPattern() { }

        public FcPattern Match()
            => Match(FcConfig.Instance);
        /// <summary>
        /// Runs config substitution and then default substitution, both of which edit this pattern
        /// in place, and only then matches. Default substitution supplies values for properties
        /// that are still unset after the config rules. Returns null when FcFontMatch reports
        /// anything other than Match; otherwise the caller owns the returned pattern.
        /// </summary>
        public FcPattern Match(FcConfig config)
        {
            FontConfigInterop.FcConfigSubstitute(config, this, FcMatchKind.FcMatchPattern);
            FontConfigInterop.FcDefaultSubstitute(this);
            var result = FontConfigInterop.FcFontMatch(config, this, out var matchingResult);
            if (matchingResult != FcResult.Match)
                return null;
            return result;

        }

        public void AddFamily(string name) => FontConfigInterop.AddString(this,FC_FAMILY, name);
        public void AddFontFormat(FcFontFormat format) => FontConfigInterop.AddString(this, FC_FONTFORMAT, GetFontFormatName(format));
        public void AddStretch(FcWidth stretch) => AddInt(FC_WIDTH, (int)stretch);
        public void AddStyle(FcSlant slant) => AddInt(FC_SLANT, (int)slant);
        public void AddWeight(FcWeight weight) => AddInt(FC_WEIGHT, (int)weight);
        public void AddScalable(bool value) => FontConfigInterop.FcPatternAddBool(this, FC_SCALABLE, value);

        private void AddInt(string name, int value)
            => FontConfigInterop.AddInt(this, name, value);
        private int GetInt(string name, int defaultValue)
            => FontConfigInterop.FcPatternGetInteger(this, name, throwIfFailed: false) ?? defaultValue;
        /// <summary>
        /// Value is never reached with null, because throwIfFailed makes the call throw instead.
        /// </summary>
        private int GetInt(string name)
           => FontConfigInterop.FcPatternGetInteger(this, name, throwIfFailed: true).Value;
        private string GetString(string name)
           => FontConfigInterop.FcPatternGetString(this, name);
        private bool GetBool(string name)
           => FontConfigInterop.FcPatternGetBool(this, name);


        /// <summary>
        /// Any slant other than roman, italic or oblique maps to Normal.
        /// </summary>
        private static Internal.GraphicsFontStyle ConvertStyle(FcSlant fontStyle)
        {
            return fontStyle switch
            {
                FcSlant.ROMAN => Internal.GraphicsFontStyle.Normal,
                FcSlant.ITALIC => Internal.GraphicsFontStyle.Italic,
                FcSlant.OBLIQUE => Internal.GraphicsFontStyle.Oblique,
                _ => Internal.GraphicsFontStyle.Normal
            };
        }
        /// <summary>
        /// Width codes that are not listed map to Normal.
        /// </summary>
        private static Internal.FontStretch ConvertStretch(FcWidth stretch)
        {
            return stretch switch
            {
                FcWidth.ULTRACONDENSED => Internal.FontStretch.UltraCondensed,
                FcWidth.EXTRACONDENSED => Internal.FontStretch.ExtraCondensed,
                FcWidth.CONDENSED => Internal.FontStretch.Condensed,
                FcWidth.SEMICONDENSED => Internal.FontStretch.SemiCondensed,
                FcWidth.NORMAL => Internal.FontStretch.Normal,
                FcWidth.SEMIEXPANDED => Internal.FontStretch.SemiExpanded,
                FcWidth.EXPANDED => Internal.FontStretch.Expanded,
                FcWidth.EXTRAEXPANDED => Internal.FontStretch.ExtraExpanded,
                FcWidth.ULTRAEXPANDED => Internal.FontStretch.UltraExpanded,
                _ => Internal.FontStretch.Normal
            };
        }
        /// <summary>
        /// Only the exact listed weight codes map across; any other value, such as an intermediate
        /// weight, becomes Regular.
        /// </summary>
        private static Internal.FontWeight ConvertWeight(FcWeight fontWeight)
        {
            return fontWeight switch
            {
                FcWeight.THIN => Internal.FontWeight.Thin,
                FcWeight.EXTRALIGHT => Internal.FontWeight.ExtraLight,
                FcWeight.LIGHT => Internal.FontWeight.Light,
                FcWeight.REGULAR => Internal.FontWeight.Regular,
                FcWeight.MEDIUM => Internal.FontWeight.Medium,
                FcWeight.DEMIBOLD => Internal.FontWeight.DemiBold,
                FcWeight.BOLD => Internal.FontWeight.Bold,
                FcWeight.EXTRABOLD => Internal.FontWeight.ExtraBold,
                FcWeight.BLACK => Internal.FontWeight.Black,
                _ => Internal.FontWeight.Regular
            };
        }
        /// <summary>
        /// Frees the native pattern when the handle is released.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            FontConfigInterop.FcPatternDestroy(handle);
            return true;
        }
    }
}
