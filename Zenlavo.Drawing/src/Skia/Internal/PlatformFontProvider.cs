/*
 * Supplies the process-wide system font collection and turns font descriptors into fonts. The
 * collection is created once in the static constructor and only on non-Windows systems; on Windows
 * the type initializer throws, so every access to this class throws there.
 */
using System.Runtime.InteropServices;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux;
using SkiaSharp;

namespace Zenlavo.Drawing.Skia.Internal {
    public class PlatformFontProvider : IFontProvider {
        static readonly IFontCollection systemFontCollection;

        static PlatformFontProvider() {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                systemFontCollection = new FontConfigFontCollection();
            else
                // The DirectWrite collection is Windows-only and not part of this build.
                throw new PlatformNotSupportedException();
        }
        
        public IFontCollection SystemFontCollection { get { return systemFontCollection; } }
        public static IFont CreateFont(FontDescriptor fontDescriptor, float fontSize) {
            // An unknown family name falls back to the collection's default family, while weight,
            // stretch and style still come from the descriptor.
            if(!systemFontCollection.Families.TryGetValue(fontDescriptor.FamilyName, out var family)) 
                family = systemFontCollection.DefaultFontFamily;
            return (IFont)family.CreateFont(fontSize, fontDescriptor.Weight, fontDescriptor.Stretch, fontDescriptor.Style);
        }
    }
}
