/*
 * Mirrors the leading fields of FreeType's face record so that a face pointer can be marshalled
 * into it. It exposes the font-unit metrics, the style flags and the current glyph slot as
 * read-only values.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
	public struct FT_FaceRec {
		FT_Long num_faces;
		FT_Long face_index;
		FT_Long face_flags;
		FT_Long style_flags;
		FT_Long num_glyphs;
		IntPtr family_name;
		IntPtr style_name;
		FT_Int num_fixed_sizes;
		IntPtr available_sizes;
		FT_Int num_charmaps;
		IntPtr charmaps;
		FT_Generic generic;
		FT_BBox bbox;
		FT_UShort units_per_EM;
		FT_Short ascender;
		FT_Short descender;
		FT_Short height;
		FT_Short max_advance_width;
		FT_Short max_advance_height;
		FT_Short underline_position;
		FT_Short underline_thickness;
		FT_GlyphSlot glyph;


		public FT_UShort Units_per_EM { get { return units_per_EM; } }
		public FT_Short Ascender { get { return ascender; } }
		public FT_Short Descender { get { return descender; } }
		public FT_Short Height { get { return height; } }
		public FT_STYLE_FLAG StyleFlags { get { return (FT_STYLE_FLAG)style_flags.Value; } }
		public int Underline_position { get { return underline_position; } }
		public int Underline_thickness { get { return underline_thickness; } }
		/// <summary>
		/// Follows the face's slot pointer and marshals a fresh copy on each read, giving null when
		/// the pointer is zero.
		/// </summary>
		public FT_GlyphSlotRec? Glyph { get { return glyph.Slot; } }
	}
}
