/*
 * Value types here mirror FreeType's C structures and scalar types so that pointers returned by
 * FreeType can be read with Marshal.PtrToStructure, which makes field order and field types part
 * of the native contract. Fields are private, and getters exist only for the values the drawing
 * code reads. FT_Library and FT_Face wrap native handles as safe handles whose ReleaseHandle calls
 * the matching FreeType destructor. Fixed-point wrappers convert between 26.6 values and floats by
 * scaling by 64, and FT_Glyph_Format packs four-character tags into an int.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux.Interop {
	public struct FT_BBox {
		readonly FT_Pos xMin;
		readonly FT_Pos yMin;
		readonly FT_Pos xMax;
		readonly FT_Pos yMax;
		public FT_Pos XMin { get { return xMin; } }
		public FT_Pos YMin { get { return yMin; } }
		public FT_Pos XMax { get { return xMax; } }
		public FT_Pos YMax { get { return yMax; } }
	}
	public struct FT_Byte {
		byte value;
		public static implicit operator FT_Byte(byte v) { return new FT_Byte() { value = v }; }
		public static implicit operator byte(FT_Byte v) { return v.value; }
	}
	public struct FT_Char {
		byte value;
		public static implicit operator FT_Char(byte v) { return new FT_Char() { value = v }; }
		public static implicit operator byte(FT_Char v) { return v.value; }
	}
	public struct FT_F26Dot6 {
		CLong value;
		/// <summary>
		/// Scales to 26.6 fixed point and truncates toward zero: 12.5f becomes 800, and 12.51f
		/// gives 800.64, which also becomes 800.
		/// </summary>
		public static implicit operator FT_F26Dot6(float v) { return new FT_F26Dot6() { value = (CLong)(int)(v * 64) }; }
		/// <summary>
		/// Divides by 64.0f so the fraction survives: 800 reads back as 12.5.
		/// </summary>
		public static implicit operator float(FT_F26Dot6 v) { return (int)v.value / 64.0f; }
	}

	public class FT_Face : SafeHandleZeroIsInvalid {
		/// <summary>
		/// FreeType reads a memory face straight from the caller's block, so the memory at fileBase
		/// must stay allocated for as long as this face and anything built from it exist.
		/// </summary>
		public FT_Face(IntPtr fileBase, FT_Long fileSize, FT_Long faceIndex) {
			SetHandle(FreeTypeInterop.FT_New_Memory_Face(fileBase, fileSize, faceIndex));
		}
		protected override bool ReleaseHandle() {
			FreeTypeInterop.FT_Done_Face(handle);
			return true;
		}
	}

	public struct FT_GlyphSlot {
		readonly IntPtr slotRec;
		/// <summary>
		/// Marshals a new copy of the slot on every read, so the result reflects whatever glyph the
		/// slot held at that moment; a zero pointer yields null.
		/// </summary>
		public FT_GlyphSlotRec? Slot {
			get {
				if (slotRec != IntPtr.Zero)
					return Marshal.PtrToStructure<FT_GlyphSlotRec>(slotRec);
				return null;
			}
		}
	}
	/// <summary>
	/// Field order follows FreeType's glyph slot record up to outline, which is as far as the copy
	/// reads; only metrics and outline are exposed.
	/// </summary>
	public struct FT_GlyphSlotRec {
		readonly IntPtr library;
		readonly IntPtr face;
		readonly FT_GlyphSlot next;
		readonly FT_UInt glyph_index;
		readonly FT_Generic generic;
		readonly FT_Glyph_Metrics metrics;
		readonly FT_Fixed linearHoriAdvance;
		readonly FT_Fixed linearVertAdvance;
		readonly FT_Vector advance;
		readonly FT_Glyph_Format format;
		readonly FT_Bitmap bitmap;
		readonly FT_Int bitmap_left;
		readonly FT_Int bitmap_top;
		readonly FT_Outline outline;
		public FT_Glyph_Metrics Metrics { get { return metrics; } }
		public FT_Outline Outline { get { return outline; } }
	}
	public struct FT_Glyph_Format {
		readonly int value;
		/// <summary>
		/// Packs the low byte of each of the first four characters big-endian: for "bits", 'b'
		/// lands in bits 24-31 and 's' in bits 0-7. A tag shorter than four characters throws
		/// IndexOutOfRangeException.
		/// </summary>
		static FT_Glyph_Format CreateFormatWithTag(string tag) {
			return new FT_Glyph_Format((tag[0] & 255) << 24 | (tag[1] & 255) << 16 | (tag[2] & 255) << 8 | (tag[3] & 255));
		}
		public static bool operator ==(FT_Glyph_Format left, FT_Glyph_Format right) { return left.Equals(right); }
		public static bool operator !=(FT_Glyph_Format left, FT_Glyph_Format right) { return !(left == right); }
		FT_Glyph_Format(int value) { this.value = value; }
		public override bool Equals(object obj) {
			if (obj is FT_Glyph_Format) {
				var other = (FT_Glyph_Format)obj;
				return value == other.value;
			}
			return false;
		}
		public override int GetHashCode() {
			return value;
		}
		/// <summary>
		/// Unpacks the four bytes in the same big-endian order, so FT_GLYPH_FORMAT_OUTLINE prints
		/// as "outl" and FT_GLYPH_FORMAT_NONE prints four NUL characters.
		/// </summary>
		public override string ToString() {
			return $"{(char)((value >> 24) & 0xFF)}{(char)((value >> 16) & 0xFF)}{(char)((value >> 8) & 0xFF)}{(char)(value & 0xFF)}";
		}

		public static FT_Glyph_Format FT_GLYPH_FORMAT_NONE { get; } = new FT_Glyph_Format(0);
		public static FT_Glyph_Format FT_GLYPH_FORMAT_COMPOSITE { get; } = CreateFormatWithTag("comp");
		public static FT_Glyph_Format FT_GLYPH_FORMAT_BITMAP { get; } = CreateFormatWithTag("bits");
		public static FT_Glyph_Format FT_GLYPH_FORMAT_OUTLINE { get; } = CreateFormatWithTag("outl");
		public static FT_Glyph_Format FT_GLYPH_FORMAT_PLOTTER { get; } = CreateFormatWithTag("plot");
		public static FT_Glyph_Format FT_GLYPH_FORMAT_SVG { get; } = CreateFormatWithTag("SVG ");
	}
	public struct FT_Glyph_Metrics {
		readonly FT_Pos width;
		readonly FT_Pos height;
		readonly FT_Pos horiBearingX;
		readonly FT_Pos horiBearingY;
		readonly FT_Pos horiAdvance;
		readonly FT_Pos vertBearingX;
		readonly FT_Pos vertBearingY;
		readonly FT_Pos vertAdvance;

		/// <summary>
		/// These return the raw 26.6 value without dividing by 64, so a 10-pixel width comes back
		/// as 640.
		/// </summary>
		public int WidthInt { get { return width.AsInt(); } }
		public int HeightInt { get { return height.AsInt(); } }
		public int HoriBearingXInt { get { return horiBearingX.AsInt(); } }
		public int HoriAdvanceInt { get { return horiAdvance.AsInt(); } }
	}
	public struct FT_Int {
		int value;
		public int Value { get { return value; } }
	}
	public class FT_Library : SafeHandleZeroIsInvalid {
		/// <summary>
		/// One shared library instance, created by the type's static initialiser before its first
		/// use and used by every caller.
		/// </summary>
		public static FT_Library Library { get; } = new FT_Library();
		FT_Library() {
			SetHandle(FreeTypeInterop.FT_Init_FreeType());
		}
		protected override bool ReleaseHandle() {
			FreeTypeInterop.FT_Done_FreeType(handle);
			return true;
		}
	}
	public struct FT_Long {
		CLong value;
		/// <summary>
		/// Converts the C long to int; Value and the implicit conversion give the same result.
		/// </summary>
		public int Value { get { return (int)value; } }
		public static implicit operator FT_Long(int v) { return new FT_Long() { value = v }; }
		public static implicit operator int(FT_Long v) { return (int)v.value; }
	}
	// 1/64 pixels
	public struct FT_Pos {
		readonly CLong value;
		/// <summary>
		/// Example: 1088 becomes 17.0f and 1100 becomes 17.1875f.
		/// </summary>
		public float As26Dot6Fixed() { return (int)value / 64.0f; }
		public int AsInt() { return (int)value; }
	}
	public struct FT_SfntName {
		readonly FT_UShort platform_id;
		readonly FT_UShort encoding_id;
		readonly FT_UShort language_id;
		readonly FT_UShort name_id;
		readonly IntPtr str;
		readonly FT_UInt string_len;

		/// <summary>
		/// Each getter casts a raw 16-bit field to an enum. MsEncodingId and MacEncodingId read the
		/// same encoding_id, and the two language getters read the same language_id, so the caller
		/// must pick the pair that matches PlatformId.
		/// </summary>
		public TT_PLATFORM PlatformId { get { return (TT_PLATFORM)(ushort)platform_id; } }
		public TT_NAME_ID NameId { get { return (TT_NAME_ID)(ushort)name_id; } }
		public TT_MS_ID MsEncodingId { get { return (TT_MS_ID)(ushort)encoding_id; } }
		public TT_MS_LANGID MsLanguageId { get { return (TT_MS_LANGID)(ushort)language_id; } }
		public TT_MAC_ID MacEncodingId { get { return (TT_MAC_ID)(ushort)encoding_id; } }
		public TT_MAC_LANGID MacLanguageId { get { return (TT_MAC_LANGID)(ushort)language_id; } }

		/// <summary>
		/// Copies exactly string_len bytes, because name-table strings are not NUL-terminated. It
		/// decodes them with the caller's encoding, which must match the platform and encoding IDs
		/// (for example big-endian UTF-16 for Microsoft Unicode names). A length of zero gives an
		/// empty string.
		/// </summary>
		public string GetValue(Encoding encoding) {
			var buffer = new byte[string_len];
			Marshal.Copy(str, buffer, 0, (int)(uint)string_len);
			return encoding.GetString(buffer);
		}
	}
	public struct FT_Short {
		short value;
		public static implicit operator FT_Short(short v) { return new FT_Short() { value = v }; }
		public static implicit operator short(FT_Short v) { return v.value; }
		public short Value { get { return value; } }
	}
	public struct FT_UInt {
		uint value;
		public static implicit operator FT_UInt(uint v) { return new FT_UInt() { value = v }; }
		public static implicit operator uint(FT_UInt v) { return v.value; }
		public uint Value { get { return value; } }
	}
	public struct FT_ULong {
		CLong value;
		/// <summary>
		/// The uint is reinterpreted as int before wrapping, so 0xFFFFFFFF is stored as -1. The
		/// reverse conversion casts back through int and restores 0xFFFFFFFF, while Value returns
		/// the signed -1.
		/// </summary>
		public static implicit operator FT_ULong(uint v) { return new FT_ULong() { value = (CLong)(int)v }; }
		public static implicit operator uint(FT_ULong v) { return (uint)(int)v.value; }
		public int Value { get { return (int)value; } }
	}
	public struct FT_UShort {
		ushort value;
		public static implicit operator FT_UShort(ushort v) {
			var result = new FT_UShort();
			result.value = v;
			return result;
		}
		public static implicit operator ushort(FT_UShort v) { return v.value; }
		public ushort Value { get { return value; } }
	}
	/// <summary>
	/// Mirrors FreeType's horizontal header layout field by field; the values are in font units.
	/// </summary>
	public struct TT_HoriHeader {
		FT_Fixed version;
		FT_Short ascender;
		FT_Short descender;
		FT_Short line_Gap;
		FT_UShort advance_Width_Max;
		FT_Short min_Left_Side_Bearing;
		FT_Short min_Right_Side_Bearing;
		FT_Short xMax_Extent;
		FT_Short caret_Slope_Rise;
		FT_Short caret_Slope_Run;
		FT_Short caret_Offset;

		public short Ascender { get { return ascender; } }
		public short Descender { get { return descender; } }
		public short LineGap { get { return line_Gap; } }
	}
	/// <summary>
	/// Mirrors FreeType's OS/2 table; every field, including the ones with no getter, must stay in
	/// order for the marshalled copy to line up.
	/// </summary>
	public struct TT_OS2 {
		FT_UShort version;
		FT_Short xAvgCharWidth;
		FT_UShort usWeightClass;
		FT_UShort usWidthClass;
		FT_UShort fsType;
		FT_Short ySubscriptXSize;
		FT_Short ySubscriptYSize;
		FT_Short ySubscriptXOffset;
		FT_Short ySubscriptYOffset;
		FT_Short ySuperscriptXSize;
		FT_Short ySuperscriptYSize;
		FT_Short ySuperscriptXOffset;
		FT_Short ySuperscriptYOffset;
		FT_Short yStrikeoutSize;
		FT_Short yStrikeoutPosition;
		FT_Short sFamilyClass;
		/// <summary>
		/// ByValArray embeds the fixed-size arrays inline, matching the 10 PANOSE bytes and 4
		/// vendor ID bytes of the native struct.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		FT_Byte[] panose;
		FT_ULong ulUnicodeRange1;
		FT_ULong ulUnicodeRange2;
		FT_ULong ulUnicodeRange3;
		FT_ULong ulUnicodeRange4;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		FT_Char[] achVendID;
		FT_UShort fsSelection;
		FT_UShort usFirstCharIndex;
		FT_UShort usLastCharIndex;
		FT_Short sTypoAscender;
		FT_Short sTypoDescender;
		FT_Short sTypoLineGap;
		FT_UShort usWinAscent;
		FT_UShort usWinDescent;
		FT_ULong ulCodePageRange1;
		FT_ULong ulCodePageRange2;
		FT_Short sxHeight;
		FT_Short sCapHeight;
		FT_UShort usDefaultChar;
		FT_UShort usBreakChar;
		FT_UShort usMaxContext;
		public int StrikeoutSize { get { return yStrikeoutSize; } }
		public int StrikeoutPosition { get { return yStrikeoutPosition; } }
		public ushort Version { get { return version; } }
		/// <summary>
		/// OpenType defines sCapHeight only from OS/2 version 2 onward, so callers should check
		/// Version before using it.
		/// </summary>
		public int CapHeight { get { return sCapHeight; } }
		public short TypoAscender { get { return sTypoAscender; } }
		public short TypoDescender { get { return sTypoDescender; } }
		public short TypoLineGap { get { return sTypoLineGap; } }
		public ushort WinAscent { get { return usWinAscent; } }
		public ushort WinDescent { get { return usWinDescent; } }
		public ushort FsSelection { get { return fsSelection; } }
	}
}
