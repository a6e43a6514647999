/*
 * Wraps HarfBuzz text shaping: hb_buffer and hb_font own native objects through safe handles, and
 * HarfBuzzInterop forwards each call to function pointers in a native library loaded on first use.
 * A caller fills an hb_buffer with UTF-16 text, sets its direction and script, and shapes it with
 * hb_font.ShapeBuffer and optional features. It then copies the glyph infos and positions into
 * managed arrays. The hb_font is built from a FreeType face, so shaping and rasterising read the
 * same font.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux.Interop {
	public class hb_buffer : SafeHandleZeroIsInvalid {
		public hb_buffer() {
			SetHandle(HarfBuzzInterop.hb_buffer_create());
		}

		/// <summary>
		/// Adds only the characters inside the view; the StringView overload of hb_buffer_add_utf16
		/// applies the offset.
		/// </summary>
		public void AddString(StringView text) {
			HarfBuzzInterop.hb_buffer_add_utf16(this, text);
		}
		public void AddString(string text) {
			HarfBuzzInterop.hb_buffer_add_utf16(this, text, 0, text.Length);
		}
		public void SetDirection(hb_direction direction) {
			HarfBuzzInterop.hb_buffer_set_direction(this, direction);
		}
		public void SetScript(hb_script_t script) {
			HarfBuzzInterop.hb_buffer_set_script(this, script);
		}

		/// <summary>
		/// Read these after ShapeBuffer; before shaping, the infos hold the input code points
		/// rather than glyph indices.
		/// </summary>
		public hb_glyph_info_t[] GetGlyphInfos() {
			return HarfBuzzInterop.hb_buffer_get_glyph_infos(this);
		}
		public hb_glyph_position_t[] GetGlyphPositions() {
			return HarfBuzzInterop.hb_buffer_get_glyph_positions(this);
		}
		protected override bool ReleaseHandle() {
			HarfBuzzInterop.hb_buffer_destroy(handle);
			return true;
		}
	}
	public struct hb_feature_t {
		readonly int tag;
		readonly int value;
		readonly uint start;
		readonly uint end;
		/// <summary>
		/// Uses the same big-endian four-byte packing as FreeType tags: "kern" becomes
		/// 'k'&lt;&lt;24 | 'e'&lt;&lt;16 | 'r'&lt;&lt;8 | 'n'.
		/// </summary>
		static int CreateTag(string tag) {
			return ((tag[0] & 255) << 24) | ((tag[1] & 255) << 16) | ((tag[2] & 255) << 8) | (tag[3] & 255);
		}

		static readonly int KernTag = CreateTag("kern");
		/// <summary>
		/// Start 0 and end uint.MaxValue apply the feature to the whole buffer, matching HarfBuzz's
		/// global range; value 0 turns kerning off and 1 turns it on.
		/// </summary>
		public static readonly hb_feature_t KerningOff = new hb_feature_t(KernTag, 0, 0, uint.MaxValue);
		public static readonly hb_feature_t KerningOn = new hb_feature_t(KernTag, 1, 0, uint.MaxValue);
		hb_feature_t(int tag, int value, uint start, uint end) {
			this.tag = tag;
			this.value = value;
			this.start = start;
			this.end = end;
		}
	}

	public class hb_font : SafeHandleZeroIsInvalid {
		public hb_font(FT_Face face) {
			// HarfBuzz's referenced variant takes its own reference on the FreeType face, so the
			// face stays alive while this font exists.
			SetHandle(HarfBuzzInterop.hb_ft_font_create_referenced(face));
		}
		public void ShapeBuffer(hb_buffer buffer, hb_feature_t[] features) {
			HarfBuzzInterop.hb_shape(this, buffer, features);
		}
		protected override bool ReleaseHandle() {
			HarfBuzzInterop.hb_font_destroy(handle);
			return true;
		}
	}
	public struct hb_glyph_info_t {
		readonly uint codepoint;
		readonly uint mask;
		readonly uint cluster;
		readonly uint var1;
		readonly uint var2;

		public uint Codepoint { get { return codepoint; } }
		public uint Cluster { get { return cluster; } }
	}
	public struct hb_glyph_position_t {
		readonly hb_position_t x_advance;
		readonly hb_position_t y_advance;
		readonly hb_position_t x_offset;
		readonly hb_position_t y_offset;
		readonly uint var;
		public int XAdvance { get { return x_advance.Value; } }
		public int XOffset { get { return x_offset.Value; } }
		public int YOffset { get { return y_offset.Value; } }
	}
	public struct hb_position_t {
		int value;
		public int Value { get { return value; } }
	}

	public static partial class HarfBuzzInterop {
		/// <summary>
		/// The library path comes from NativeLibraryProvider when set, and otherwise from the
		/// default soname. Lazy defers loading until the first HarfBuzz call and does it once.
		/// </summary>
		static Lazy<HarfBuzzNativeMethods> nativeMethods = new Lazy<HarfBuzzNativeMethods>(() => new HarfBuzzNativeMethods(new SimpleNativeLibraryWrapper(NativeLibraryProvider.LibHarfBuzzPath ?? "libharfbuzz.so.0")));
		static HarfBuzzNativeMethods NativeMethods { get { return nativeMethods.Value; } }
		unsafe partial class HarfBuzzNativeMethods : NativeMethodsBase {
			readonly delegate* unmanaged[Cdecl]<IntPtr> hb_buffer_createDelegate;
			readonly delegate* unmanaged[Cdecl]<IntPtr, void> hb_buffer_destroyDelegate;
			readonly delegate* unmanaged[Cdecl]<SafeHandle, IntPtr, int, uint, int, void> hb_buffer_add_utf16Delegate;
			readonly delegate* unmanaged[Cdecl]<SafeHandle, hb_direction, void> hb_buffer_set_directionDelegate;

			readonly unsafe delegate* unmanaged[Cdecl]<SafeHandle, SafeHandle, IntPtr, int, void> hb_shapeDelegate;
			readonly delegate* unmanaged[Cdecl]<hb_buffer, hb_script_t, void> hb_buffer_set_scriptDelegate;
			readonly delegate* unmanaged[Cdecl]<IntPtr, void> hb_font_destroyDelegate;
			readonly delegate* unmanaged[Cdecl]<FT_Face, IntPtr> hb_ft_font_create_referencedDelegate;
			readonly delegate* unmanaged[Cdecl]<IntPtr, int, hb_script_t> hb_script_from_stringDelegate;
		}

		public static IntPtr hb_buffer_create() {
			return NativeMethods.hb_buffer_create();
		}
		public static void hb_buffer_destroy(IntPtr buffer) {
			NativeMethods.hb_buffer_destroy(buffer);
		}
		/// <summary>
		/// Passes the whole string as context plus the item range to shape. HarfBuzz copies the
		/// characters during the call, so the marshalled pointer need only live for the using
		/// block.
		/// </summary>
		public static void hb_buffer_add_utf16(SafeHandle buffer, string text, uint item_offset, int item_length) {
			using(var textMarshaler = new StringMarshaler(text)) {
				NativeMethods.hb_buffer_add_utf16(buffer, textMarshaler.Pointer, text.Length, item_offset, item_length);
			}
		}
		public static void hb_buffer_add_utf16(hb_buffer buffer, StringView text) {
			// The marshalled pointer starts at the view's offset, and both the text length and the
			// item length are the view's length. As a result, characters outside the view are not
			// given to HarfBuzz as context.
			using(var textMarshaler = new StringMarshaler(text.SourceString, text.Offset)) {
				NativeMethods.hb_buffer_add_utf16(buffer, textMarshaler.Pointer, text.Length, 0, text.Length);
			}
		}
		public static void hb_buffer_set_direction(SafeHandle buffer, hb_direction direction) {
			NativeMethods.hb_buffer_set_direction(buffer, direction);
		}
		public static void hb_buffer_set_script(hb_buffer buffer, hb_script_t script) {
			NativeMethods.hb_buffer_set_script(buffer, script);
		}
		public static hb_glyph_info_t[] hb_buffer_get_glyph_infos(SafeHandle buffer) {
			// The pointer refers to the buffer's own array. Each element is copied out at offset i
			// times the struct size, so the result stays valid after the buffer changes or is
			// destroyed. An empty buffer gives an empty array.
			var ptr = NativeMethods.hb_buffer_get_glyph_infos(buffer, out var length);
			var result = new hb_glyph_info_t[length];
			for(int i = 0; i < length; i++) {
				result[i] = Marshal.PtrToStructure<hb_glyph_info_t>(ptr + i * Marshal.SizeOf<hb_glyph_info_t>());
			}
			return result;
		}
		public static hb_glyph_position_t[] hb_buffer_get_glyph_positions(SafeHandle buffer) {
			var ptr = NativeMethods.hb_buffer_get_glyph_positions(buffer, out var length);
			var result = new hb_glyph_position_t[length];
			for (int i = 0; i < length; i++) {
				result[i] = Marshal.PtrToStructure<hb_glyph_position_t>(ptr + i * Marshal.SizeOf<hb_glyph_position_t>());
			}
			return result;
		}
		public static void hb_shape(SafeHandle font, SafeHandle buffer, hb_feature_t[] features) {
			using(var featuresMarshaled = new ArrayMarshaler(features)) {
				// A null features array is sent with a count of 0.
				NativeMethods.hb_shape(font, buffer, featuresMarshaled.Pointer, features == null ? 0 : features.Length);
			}
		}
		public static void hb_font_destroy(IntPtr font) {
			NativeMethods.hb_font_destroy(font);
		}
		public static IntPtr hb_ft_font_create_referenced(FT_Face ft_face) {
			return NativeMethods.hb_ft_font_create_referenced(ft_face);
		}
		public static hb_script_t hb_script_from_string(string scriptName) {
			using(var stringMarshaler = new StringMarshalerAnsi(scriptName)) {
				// Length counts chars, which equals the ANSI byte count for the ASCII four-letter
				// script tags.
				return NativeMethods.hb_script_from_string(stringMarshaler.Pointer, scriptName.Length);
			}
		}
	}
}
