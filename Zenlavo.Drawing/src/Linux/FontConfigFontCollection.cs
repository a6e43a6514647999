/*
 * Enumerates the system's scalable fonts through fontconfig and groups them into families by name.
 * The font set is queried once in the constructor. Families are built from it on first access to
 * Families and stay cached. DefaultFontFamily prefers the named default family and otherwise
 * returns the first entry. Dispose releases the font set and, only if they were created, the
 * families.
 */
using Zenlavo.Drawing;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.Drawing.Linux {
    public class FontConfigFontCollection : IFontCollection, IDisposable {
        const string DEFAULT_FONT_FAMILY = "Liberation Sans";
        private readonly FcFontSet fontSet;
        private readonly Lazy<IReadOnlyDictionary<string, IFontFamily>> families;

        public IReadOnlyDictionary<string, IFontFamily> Families => families.Value;
        public IFontFamily DefaultFontFamily {
            get {
                if(Families.TryGetValue(DEFAULT_FONT_FAMILY, out var family)) {
                    return family;
                }
                return Families.First().Value;
            }
        }


        public FontConfigFontCollection() {
            // The object set lists which font properties fontconfig returns for each match; the
            // family grouping and each font's descriptor read from these.
            using(var objectSet = FcObjectSet.Create()) {
                objectSet.Add("family");
                objectSet.Add("index");
                objectSet.Add("slant");
                objectSet.Add("weight");
                objectSet.Add("width");
                objectSet.Add("file");
                objectSet.Add("fontformat");
                objectSet.Add("outline");
                objectSet.Add("scalable");
                using(var pattern = FcPattern.Create()) {
                    // The pattern matches only scalable fonts, so bitmap-only fonts are left out
                    // of the set.
                    pattern.AddScalable(true);
                    fontSet = FcFontSet.FromPattern(pattern, objectSet);
                }
            }

            // Families are built lazily, so constructing the collection does not wrap every font
            // until Families is read.
            families = new(CreateFamilies);
        }



        private IReadOnlyDictionary<string, IFontFamily> CreateFamilies() {
            // Family names are matched case-insensitively. Names that differ only in case are
            // grouped into one family.
            return fontSet.GetFonts().GroupBy(f => f.Family, StringComparer.InvariantCultureIgnoreCase).ToDictionary(g => g.Key, g => (IFontFamily)new FontConfigFontFamily(g.Key, g.ToArray()), StringComparer.InvariantCultureIgnoreCase);
        }

        public void Dispose() {
            fontSet.Dispose();
            // Checking IsValueCreated avoids building every family just to dispose it.
            if(families.IsValueCreated) {
                foreach(var family in families.Value) {
                    family.Value.Dispose();
                }
            }
        }

    }
}
