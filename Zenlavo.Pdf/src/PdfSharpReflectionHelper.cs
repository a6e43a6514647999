/*
 * Reaches non-public PDFsharp members through reflection. It creates Type0 fonts from raw bytes or
 * an XFont, registers glyphs, reads glyph widths, and gets at resource tables and the
 * cross-reference table. It also sets an object's owning document. The static constructor resolves
 * most members once into typed wrapper fields, while the font and glyph methods look theirs up on
 * every call. A member that isn't found surfaces as an exception on first use. A throw inside the
 * static constructor makes every member fail with TypeInitializationException.
 */
using System.Reflection;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Zenlavo.Pdf.Internal;

namespace Zenlavo.Pdf {
    internal static class PdfSharpReflectionHelper {
        static readonly ConstructorInfo type0FontCtor;
        static readonly ConstructorInfo type0FontCtorXFont;
        static readonly ReflectionPropertyInfo<PdfTilingPattern, PdfResources> tilingPatternResources;
        static readonly ReflectionFieldInfo<PdfResources, IDictionary<PdfObject, string>> resourcesTable;
        static readonly ReflectionPropertyInfo<PdfResources, PdfDictionary> resourcesColorSpaces;
        static readonly ReflectionPropertyInfo<PdfResources, PdfDictionary> resourcesProperties;
        static readonly ReflectionPropertyInfo<PdfDocument, object> irefTableProperty;
        static readonly ReflectionFieldInfo<PdfObject, PdfDocument> documentField;
        static readonly MethodInfo irefTableAddMethod;
        static readonly MethodInfo resourcesExistsResourceNameMethod;

        static PdfSharpReflectionHelper() {
            // GetType is called with throwOnError true, so a missing font type throws
            // TypeInitializationException on first use of this class; a missing constructor leaves
            // the field null instead.
            // PDFsharp 6.2.4 builds a Type0 font only from a glyph typeface (PdfDocument, XGlyphTypeface, bool).
            type0FontCtor = typeof(PdfFont).Assembly.GetType("PdfSharp.Pdf.Advanced.PdfType0Font", true)
                .GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, [typeof(PdfDocument), typeof(XGlyphTypeface), typeof(bool)]);
            // Both CreateFont overloads go through the same glyph-typeface constructor.
            type0FontCtorXFont = type0FontCtor;

            tilingPatternResources = new("Resources", BindingFlags.Instance | BindingFlags.NonPublic);
            resourcesTable = new ReflectionFieldInfo<PdfResources, IDictionary<PdfObject, string>>("_resources", BindingFlags.Instance | BindingFlags.NonPublic);
            resourcesColorSpaces = new("ColorSpaces", BindingFlags.Instance | BindingFlags.NonPublic);
            resourcesProperties = new("Properties", BindingFlags.Instance | BindingFlags.NonPublic);
            irefTableProperty = new ReflectionPropertyInfo<PdfDocument, object>("IrefTable", BindingFlags.Instance | BindingFlags.NonPublic);
            documentField = new ReflectionFieldInfo<PdfObject, PdfDocument>("_document", BindingFlags.Instance | BindingFlags.NonPublic);
            // Add is looked up on the declared type of the IrefTable property. If that property
            // isn't found, reading PropertyType throws here and the class fails to initialize.
            irefTableAddMethod = typeof(PdfDocument).GetProperty("IrefTable", BindingFlags.Instance | BindingFlags.NonPublic).PropertyType.GetMethod("Add", BindingFlags.Instance | BindingFlags.Public, [typeof(PdfObject)]);
            resourcesExistsResourceNameMethod = typeof(PdfResources).GetMethod("ExistsResourceName", BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Turns raw font bytes into a font source keyed by idName, wraps it in a glyph typeface
        /// and builds a Type0 font in the given document.
        /// </summary>
        public static PdfFont CreateFont(PdfDocument document, string idName, byte[] fontData) {
            var fontSource = typeof(XFontSource).GetMethod("GetOrCreateFrom", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, [typeof(string), typeof(byte[])]).Invoke(null, [idName, fontData]);
            var glyphTypeface = typeof(XGlyphTypeface).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, [typeof(XFontSource)]).Invoke([fontSource]);
            return (PdfFont)type0FontCtor.Invoke([document, glyphTypeface, false]);
        }
        /// <summary>
        /// Reads the XFont's glyph typeface and builds the Type0 font the same way as the byte
        /// overload.
        /// </summary>
        public static PdfFont CreateFont(PdfDocument document, XFont font) {
            var glyphTypeface = typeof(XFont).GetProperty("GlyphTypeface", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(font);
            return (PdfFont)type0FontCtorXFont.Invoke([document, glyphTypeface, false]);
        }

        public static void AddGlyphIndices(this PdfFont font, string glyphIndices)
            => AddPairs(font, glyphIndices.Select(x => (0, (ushort)x)));

        /// <summary>
        /// Maps text to glyph indices with the font's OpenType descriptor, then passes the
        /// resulting pair array to the font's AddChars.
        /// </summary>
        public static void AddChars(this PdfFont font, string text) {
            var descriptor = GetOpenTypeDescriptor(font);
            var pairs = (Array)descriptor.GetType().GetMethod("GlyphIndicesFromString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(descriptor, [text, false]);
            font.GetType().GetMethod("AddChars", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(font, [pairs]);
        }

        // 6.2.4 takes (code point, glyph index) pairs in AddChars.
        static void AddPairs(PdfFont font, IEnumerable<(int CodePoint, ushort GlyphIndex)> items) {
            // Passing true to GetType makes a missing pair type throw here. Each pair is built
            // through its (int, ushort) constructor, and empty input passes a zero-length array.
            var pairType = typeof(PdfFont).Assembly.GetType("PdfSharp.Fonts.CodePointGlyphIndexPair", true);
            var list = items.ToList();
            var pairs = Array.CreateInstance(pairType, list.Count);
            for(int i = 0; i < list.Count; i++)
                pairs.SetValue(Activator.CreateInstance(pairType, list[i].CodePoint, list[i].GlyphIndex), i);
            font.GetType().GetMethod("AddChars", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(font, [pairs]);
        }

        /// <summary>
        /// Shared by AddChars and GlyphIndexToPdfWidth: reads FontDescriptor from the font, then
        /// Descriptor from that.
        /// </summary>
        static object GetOpenTypeDescriptor(PdfFont font) {
            var fontDescriptor = font.GetType().GetProperty("FontDescriptor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(font);
            return fontDescriptor.GetType().GetProperty("Descriptor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(fontDescriptor);
        }
        
        /// <summary>
        /// Calls the font's non-public, parameterless PrepareForSave.
        /// </summary>
        public static void InvokePrepareForSave(this PdfFont font)
            => font.GetType().GetMethod("PrepareForSave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(font, []);

        /// <summary>
        /// Walks font, FontDescriptor, Descriptor and then GlyphIndexToPdfWidth; a null at any
        /// step throws NullReferenceException. Callers cache the result per glyph in PdfExportFont.
        /// </summary>
        public static int GlyphIndexToPdfWidth(this PdfFont font, uint glyphIndex) {
            // 6.2.4: FontDescriptor.Descriptor (an OpenTypeDescriptor) holds GlyphIndexToPdfWidth(ushort).
            var descriptorInstance = GetOpenTypeDescriptor(font);
            // The uint index is narrowed to ushort, so 65536 becomes 0 and 70000 becomes 4464.
            return (int)descriptorInstance.GetType().GetMethod("GlyphIndexToPdfWidth", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(descriptorInstance, [(ushort)glyphIndex]);
        }

        public static PdfResources GetResources(this PdfTilingPattern pattern) => tilingPatternResources.GetValue(pattern);

        /// <summary>
        /// An object whose _document field is already set throws ArgumentException, so an owner can
        /// be assigned once but never replaced.
        /// </summary>
        public static void SetOwner(this PdfObject obj, PdfDocument newOwner) {
            if(documentField.GetValue(obj) != null)
                throw new ArgumentException("Owner already set");
            documentField.SetValue(obj, newOwner);
        }

        /// <summary>
        /// Returns the resources' own _resources map from PDF object to resource name.
        /// </summary>
        public static IDictionary<PdfObject, string> GetResourcesTable(this PdfResources resources) => resourcesTable.GetValue(resources);
        public static PdfDictionary GetColorSpacesSubtable(this PdfResources resources) => resourcesColorSpaces.GetValue(resources);
        public static PdfDictionary GetPropertiesSubtable(this PdfResources resources) => resourcesProperties.GetValue(resources);
        /// <summary>
        /// Each call wraps the current table object in a new PdfExportCrossReferenceTable.
        /// </summary>
        public static PdfExportCrossReferenceTable GetIRefTable(this PdfDocument document) => new(irefTableProperty.GetValue(document));
        public static void AddObject(this PdfExportCrossReferenceTable table, PdfObject obj) => irefTableAddMethod.Invoke(table.Value, [obj]);
        public static bool ResourceNameExists(this PdfResources resources, string resourseName) => (bool)resourcesExistsResourceNameMethod.Invoke(resources, [resourseName]);

        /// <summary>
        /// Caches one FieldInfo for typed access. If the field isn't found, fieldInfo is null and
        /// GetValue or SetValue throws NullReferenceException.
        /// </summary>
        class ReflectionFieldInfo<TOwner, TValue> {
            readonly FieldInfo fieldInfo;

            public ReflectionFieldInfo(string fieldName, BindingFlags bindingFlags) => fieldInfo = typeof(TOwner).GetField(fieldName, bindingFlags);

            public TValue GetValue(TOwner owner) => (TValue)fieldInfo.GetValue(owner);
            public void SetValue(TOwner owner, TValue value) => fieldInfo.SetValue(owner, value);
        }

        /// <summary>
        /// Read-only property counterpart of ReflectionFieldInfo. It behaves the same way when the
        /// property isn't found.
        /// </summary>
        class ReflectionPropertyInfo<TOwner, TValue> {
            readonly PropertyInfo propertyInfo;

            public ReflectionPropertyInfo(string propertyName, BindingFlags bindingFlags) => propertyInfo = typeof(TOwner).GetProperty(propertyName, bindingFlags);

            public TValue GetValue(TOwner owner) => (TValue)propertyInfo.GetValue(owner);
        }
    }
}
