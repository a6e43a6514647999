/*
 * Wraps one fontconfig font pattern and takes ownership of it. The pattern's family, weight, style
 * and stretch are parsed into a FontDescriptor once, in the constructor, and the style properties
 * read from that descriptor. Disposing the wrapper disposes the pattern.
 */
using Zenlavo.Drawing;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;
using System;

namespace Zenlavo.Drawing.Linux {
    public class FontConfigFont: IDisposable {
        public FontDescriptor Descriptor { get; }
        public FcPattern Pattern { get; }
        public string Family => Descriptor.FamilyName;
        public FontStretch Stretch => Descriptor.Stretch;
        public GraphicsFontStyle Style => Descriptor.Style;
        public FontWeight Weight => Descriptor.Weight;
        public FontConfigFont(FcPattern pattern) {
            Pattern = pattern;
            Descriptor = FontDescriptorParser.ParseFontConfigDescriptor(pattern.Family, pattern.Weight, pattern.Style, pattern.Stretch);
        }
        public void Dispose() {
            Pattern.Dispose();
        }
    }
}
