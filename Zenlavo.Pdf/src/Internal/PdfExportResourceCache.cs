/*
 * Creates the PDF objects a document exports once and then reuses on every page: a pattern colour
 * space made on first request, one transparency graphics state per pair of alphas, and one
 * embedded font per font file and face index. Every object is added to the document when it is
 * created, so later requests return references to the same object. Glyphs drawn on pages are
 * recorded with AddGlyph, and PrepareForSave must run after the last glyph and before the document
 * is saved, or later glyphs get no width or text mapping.
 */
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Zenlavo.Drawing.Internal;
using Zenlavo.Pdf.Internal.OpenTypeFonts;

namespace Zenlavo.Pdf.Internal {
	/// <summary>
	/// Objects shared by all pages of one document: the pattern colour space, graphics states by
	/// alpha, and the embedded fonts. The fonts' widths and ToUnicode maps are written by
	/// PrepareForSave, once every glyph in use is known.
	/// </summary>
	public class PdfExportResourceCache {
		readonly PdfDocument document;
		/// <summary>
		/// Keys compare floats exactly, so 0.5 and 0.50001 get separate graphics states.
		/// </summary>
		readonly Dictionary<(float, float), PdfDictionary> graphicsStates = new();
		/// <summary>
		/// A byte array in a tuple key compares by reference, so two requests share a font only
		/// when GetFontFileData returns the same array instance with the same TTCIndex.
		/// </summary>
		readonly Dictionary<(byte[], int), PdfEmbeddedFont> fonts = new();
		PdfPatternColorSpace patternRGBColorSpace;

		public PdfExportResourceCache(PdfDocument document) => this.document = document;

		public PdfPatternColorSpace PatternRGBColorSpace {
			get {
				if(patternRGBColorSpace == null) {
					patternRGBColorSpace = new PdfPatternColorSpace(document, "/DeviceRGB");
					document.Internals.AddObject(patternRGBColorSpace);
				}
				return patternRGBColorSpace;
			}
		}

		/// <summary>
		/// /ca sets the fill alpha and /CA the stroke alpha. A request for (0.5, 1) creates one
		/// dictionary, and every later request for that pair reuses it.
		/// </summary>
		public PdfDictionary GetGraphicsState(float fillAlpha, float strokeAlpha) {
			if(!graphicsStates.TryGetValue((fillAlpha, strokeAlpha), out var state)) {
				state = new PdfDictionary(document);
				state.Elements.SetName("/Type", "/ExtGState");
				state.Elements["/ca"] = new PdfReal(fillAlpha);
				state.Elements["/CA"] = new PdfReal(strokeAlpha);
				document.Internals.AddObject(state);
				graphicsStates.Add((fillAlpha, strokeAlpha), state);
			}
			return state;
		}

		public PdfEmbeddedFont GetFont(IFontInfo font) {
			var data = font.GetFontFileData();
			if(!fonts.TryGetValue((data.Data, data.TTCIndex), out var result)) {
				// Using fonts.Count before the add numbers the fonts 0, 1, 2 and so on in order;
				// the number only names a font that has no usable name.
				result = new PdfEmbeddedFont(document, font, data, fonts.Count);
				fonts.Add((data.Data, data.TTCIndex), result);
			}
			return result;
		}

		public void PrepareForSave() {
			foreach(var font in fonts.Values)
				font.PrepareForSave();
		}
	}

	/// <summary>
	/// A TrueType/OpenType font embedded whole as a Type0 font with Identity-H encoding, so the
	/// content stream addresses glyphs by their index.
	/// </summary>
	public class PdfEmbeddedFont {
		readonly PdfDocument document;
		readonly PdfDictionary cidFont;
		readonly PdfDictionary toUnicode;
		readonly SortedDictionary<ushort, int> widths = new();
		readonly SortedDictionary<ushort, string> unicode = new();

		public PdfDictionary Font { get; }

		public PdfEmbeddedFont(PdfDocument document, IFontInfo font, FontFileData data, int number) {
			this.document = document;
			byte[] bytes = data.Data;
			var collection = OpenTypeFontCollection.TryRead(bytes);
			if(collection != null)
				bytes = collection.BuildOTFFile(data.TTCIndex);
			// A file starting with OTTO holds CFF outlines and is embedded as FontFile3 with
			// subtype OpenType under a CIDFontType0. Otherwise it is treated as TrueType and
			// embedded as FontFile2, with /Length1 giving its length.
			bool cff = bytes.Length > 4 && bytes[0] == 'O' && bytes[1] == 'T' && bytes[2] == 'T' && bytes[3] == 'O';
			// Only letters and digits are kept, so "My Font 2" becomes /MyFont2.
			string baseFont = "/" + new string((font.GDIFontName ?? font.Descriptor.FamilyName ?? "Font" + number).Where(char.IsLetterOrDigit).ToArray());

			var fontFile = new PdfDictionary(document);
			fontFile.CreateStream(bytes);
			if(cff)
				fontFile.Elements.SetName("/Subtype", "/OpenType");
			else
				fontFile.Elements["/Length1"] = new PdfInteger(bytes.Length);
			document.Internals.AddObject(fontFile);

			var metrics = font.Metrics;
			// Font units are scaled to the 1000-unit glyph space that PDF metrics use: with 2048
			// units per em, an ascent of 1854 becomes 905. A zero or negative UnitsPerEm leaves
			// the values unscaled.
			float scale = metrics.UnitsPerEm > 0 ? 1000f / metrics.UnitsPerEm : 1f;
			var descriptor = new PdfDictionary(document);
			descriptor.Elements.SetName("/Type", "/FontDescriptor");
			descriptor.Elements.SetName("/FontName", baseFont);
			descriptor.Elements["/Flags"] = new PdfInteger(32);
			descriptor.Elements["/FontBBox"] = new PdfArray(document, new PdfInteger(-1000), new PdfInteger((int)(-metrics.Descent * scale)), new PdfInteger(2000), new PdfInteger((int)(metrics.Ascent * scale)));
			descriptor.Elements["/ItalicAngle"] = new PdfInteger(0);
			descriptor.Elements["/Ascent"] = new PdfInteger((int)(metrics.Ascent * scale));
			// Math.Abs makes the written descent negative whichever sign the metrics use.
			descriptor.Elements["/Descent"] = new PdfInteger((int)(-Math.Abs(metrics.Descent) * scale));
			descriptor.Elements["/CapHeight"] = new PdfInteger((int)(metrics.CapHeight * scale));
			descriptor.Elements["/StemV"] = new PdfInteger(80);
			document.Internals.AddObject(descriptor);
			// References are set only after the target has been added to the document's objects,
			// which is what gives the target the reference written here.
			descriptor.Elements.SetReference(cff ? "/FontFile3" : "/FontFile2", fontFile);

			cidFont = new PdfDictionary(document);
			cidFont.Elements.SetName("/Type", "/Font");
			cidFont.Elements.SetName("/Subtype", cff ? "/CIDFontType0" : "/CIDFontType2");
			cidFont.Elements.SetName("/BaseFont", baseFont);
			var systemInfo = new PdfDictionary(document);
			systemInfo.Elements["/Registry"] = new PdfString("Adobe");
			systemInfo.Elements["/Ordering"] = new PdfString("Identity");
			systemInfo.Elements["/Supplement"] = new PdfInteger(0);
			cidFont.Elements["/CIDSystemInfo"] = systemInfo;
			// A TrueType CIDFont needs CIDs mapped to glyph ids one to one; a CFF font maps CIDs
			// itself, so this entry is left out for it.
			if(!cff)
				cidFont.Elements.SetName("/CIDToGIDMap", "/Identity");
			document.Internals.AddObject(cidFont);
			cidFont.Elements.SetReference("/FontDescriptor", descriptor);

			// The stream is added empty now so the font can point to it; PrepareForSave fills its
			// content.
			toUnicode = new PdfDictionary(document);
			document.Internals.AddObject(toUnicode);

			Font = new PdfDictionary(document);
			Font.Elements.SetName("/Type", "/Font");
			Font.Elements.SetName("/Subtype", "/Type0");
			Font.Elements.SetName("/BaseFont", baseFont);
			Font.Elements.SetName("/Encoding", "/Identity-H");
			document.Internals.AddObject(Font);
			Font.Elements["/DescendantFonts"] = new PdfArray(document, cidFont.Reference);
			Font.Elements.SetReference("/ToUnicode", toUnicode);
		}

		/// <summary>
		/// Records a glyph's advance (in thousandths of the font size) and the text it stands for.
		/// </summary>
		public void AddGlyph(ushort glyphIndex, float advanceInEm, string text) {
			// The first width and text recorded for a glyph win, and later calls with other values
			// are ignored. Empty text leaves the glyph without a mapping. An advance of 0.6123 em
			// is stored as 612.
			if(!widths.ContainsKey(glyphIndex))
				widths.Add(glyphIndex, (int)Math.Round(advanceInEm * 1000));
			if(!string.IsNullOrEmpty(text) && !unicode.ContainsKey(glyphIndex))
				unicode.Add(glyphIndex, text);
		}

		/// <summary>
		/// Each glyph is written as its own entry, the index followed by a one-width array; glyph 3
		/// at 500 gives 3 [500]. Glyphs never added fall back to the CIDFont's default width.
		/// </summary>
		public void PrepareForSave() {
			var w = new PdfArray(document);
			foreach(var pair in widths) {
				w.Elements.Add(new PdfInteger(pair.Key));
				w.Elements.Add(new PdfArray(document, new PdfInteger(pair.Value)));
			}
			cidFont.Elements["/W"] = w;

			var cmap = new StringBuilder();
			cmap.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
			cmap.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
			cmap.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
			cmap.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
			// A bfchar block holds at most 100 entries, so the sorted mappings are written in
			// groups of up to 100, each headed by its count.
			foreach(var chunk in unicode.Chunk(100)) {
				cmap.Append(chunk.Length).Append(" beginbfchar\n");
				foreach(var pair in chunk) {
					cmap.Append('<').Append(pair.Key.ToString("X4")).Append("> <");
					// The text is written as UTF-16 code units of four hex digits each: glyph
					// 0x0042 standing for "fi" gives <0042> <00660069>. A character outside the
					// BMP comes out as its surrogate pair.
					foreach(char c in pair.Value)
						cmap.Append(((int)c).ToString("X4"));
					cmap.Append(">\n");
				}
				cmap.Append("endbfchar\n");
			}
			cmap.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
			toUnicode.CreateStream(Encoding.ASCII.GetBytes(cmap.ToString()));
		}
	}
}
