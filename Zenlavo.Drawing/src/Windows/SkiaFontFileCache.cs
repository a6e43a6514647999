/*
 * Caches Skia typefaces built from DirectWrite fonts, shared through the single Instance. The key
 * is the font's English family name with weight, stretch and style. On a miss, the face's first
 * font file is read whole into memory and copied into an SKTypeface. The recorded size is the file
 * length, so the cache limit counts bytes of font data.
 */
using Zenlavo.Drawing.Internal;
using SharpDX.DirectWrite;
using SkiaSharp;

namespace Zenlavo.Drawing.Windows
{
    public class SkiaFontFileCache : FontDataCache<FontId, SkTypefaceInfo>
    {
        static FontId CreateKey(Font font)
        {
            // Two fonts with the same en-us family name, weight, stretch and style share one
            // entry.
            return new FontId(font.FontFamily.FamilyNames.GetString("en-us"), font.Weight, font.Stretch, font.Style);
        }

        SkiaFontFileCache() : base(FontDataCacheOptions.Default) { }

        public ValueWrapper<SkTypefaceInfo> GetOrCreate(Font font, FontFace fontFace)
        {
            var key = CreateKey(font);
            return GetOrCreate(key, fontFace);
        }

        protected override SkTypefaceInfo CreateValue(FontId id, object factoryArgument)
        {
            // factoryArgument is the FontFace passed in by the GetOrCreate overload above.
            var fontFace = (FontFace)factoryArgument;
            var fontFiles = fontFace.GetFiles();
            try
            {
                var referenceKey = fontFiles[0].GetReferenceKey();
                using (var fontStream = fontFiles[0].Loader.CreateStreamFromKey(referenceKey))
                {
                    var length = fontStream.GetFileSize();
                    fontStream.ReadFileFragment(out var fragmentStart, 0, length, out var context);
                    // SKData.CreateCopy copies the bytes, so the fragment and stream can be
                    // released while the typeface keeps its own data.
                    using (var data = SKData.CreateCopy(fragmentStart, length))
                    {
                        var result = new SkTypefaceInfo(SKTypeface.FromData(data), (int) length);
                        fontStream.ReleaseFileFragment(context);
                        return result;
                    }
                }
            }
            finally
            {
                // Every file returned by GetFiles is disposed, whether or not the typeface was
                // built.
                foreach (var fontFile in fontFiles)
                    fontFile.Dispose();
            }
        }

        public static SkiaFontFileCache Instance { get; } = new();
    }

    /// <summary>
    /// Size is the font file length in bytes; Dispose is called by the container when its last
    /// reference is released.
    /// </summary>
    public class SkTypefaceInfo : ICacheValue
    {
        public SKTypeface Typeface { get; }
        public int Size { get; }
        
        public SkTypefaceInfo(SKTypeface typeface, int size)
        {
            Typeface = typeface;
            Size = size;
        }

        public void Dispose()
        {
            Typeface.Dispose();
        }
    }
}
