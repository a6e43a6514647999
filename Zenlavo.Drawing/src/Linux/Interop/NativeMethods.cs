/*
 * Binds the ICU, HarfBuzz, FreeType and Fontconfig functions used by the Linux text path,
 * resolving each export once, when its native-method object is built, into an unmanaged Cdecl
 * function pointer. Calls then go straight through those pointers, so each pointer type must match
 * the native signature exactly; a wrong parameter type or count is not detected by the cast.
 * Exports that write results through pointer arguments get a wrapper that passes the address of a
 * stack local and copies it into an out parameter afterwards. Most native objects come from a
 * create or open call and must be released with the matching destroy, close or done call.
 */
using System;
using System.Runtime.InteropServices;

// The other halves of the partial native method sets: each constructor resolves the library's
// exports into the function pointer fields, and one method per export calls through its pointer.
namespace Zenlavo.Drawing.Linux.Interop {
    internal static partial class ICUInterop {
        unsafe partial class ICUNativeMethods {
            /// <summary>
            /// These four exports write results through pointer arguments, so they are reached only
            /// through the wrappers below, which supply stack addresses for the pointers.
            /// </summary>
            readonly delegate* unmanaged[Cdecl]<nint, int, UErrorCode*, nint> uscript_openRunDelegate;
            readonly delegate* unmanaged[Cdecl]<UScriptRun, int*, int*, UScriptCode*, UBool> uscript_nextRunDelegate;
            readonly delegate* unmanaged[Cdecl]<UBreakIteratorType, nint, nint, int, UErrorCode*, nint> ubrk_openDelegate;
            readonly delegate* unmanaged[Cdecl]<int, UErrorCode*, UScriptCode> uscript_getScriptDelegate;

            /// <summary>
            /// Binding happens once per instance, and every pointer is valid only while the library
            /// stays loaded, so the library must outlive this object.
            /// </summary>
            public ICUNativeMethods(INativeLibraryWrapper library) : base(library) {
                uscript_openRunDelegate = (delegate* unmanaged[Cdecl]<nint, int, UErrorCode*, nint>)library.GetExport("uscript_openRun");
                uscript_nextRunDelegate = (delegate* unmanaged[Cdecl]<UScriptRun, int*, int*, UScriptCode*, UBool>)library.GetExport("uscript_nextRun");
                uscript_closeRunDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("uscript_closeRun");
                uscript_getShortNameDelegate = (delegate* unmanaged[Cdecl]<UScriptCode, IntPtr>)library.GetExport("uscript_getShortName");
                uscript_getScriptDelegate = (delegate* unmanaged[Cdecl]<int, UErrorCode*, UScriptCode>)library.GetExport("uscript_getScript");
                ubrk_openDelegate = (delegate* unmanaged[Cdecl]<UBreakIteratorType, nint, nint, int, UErrorCode*, nint>)library.GetExport("ubrk_open");
                ubrk_firstDelegate = (delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int>)library.GetExport("ubrk_first");
                ubrk_nextDelegate = (delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int>)library.GetExport("ubrk_next");
                ubrk_closeDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("ubrk_close");
                ubrk_getRuleStatusDelegate = (delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int>)library.GetExport("ubrk_getRuleStatus");
            }
            // ICU expects the error code to come in as success.
            public nint uscript_openRun(nint text, int length, out UErrorCode errorCode) {
                // A stack local needs no pinning before its address is passed. Check errorCode
                // before using the returned handle, and close a successful handle with
                // uscript_closeRun; ICU reads the UTF-16 text in place, so the text must stay
                // pinned until then.
                UErrorCode code = UErrorCode.Success;
                var result = uscript_openRunDelegate(text, length, &code);
                errorCode = code;
                return result;
            }
            /// <summary>
            /// Each call reports the next run of a single script as the half-open range runStart to
            /// runLimit, in UTF-16 units of the text. Loop until it returns false; the outputs
            /// describe a run only when the result is true.
            /// </summary>
            public bool uscript_nextRun(UScriptRun scriptRun, out int runStart, out int runLimit, out UScriptCode runScript) {
                int start = 0, limit = 0;
                UScriptCode script = UScriptCode.USCRIPT_COMMON;
                bool result = uscript_nextRunDelegate(scriptRun, &start, &limit, &script);
                runStart = start;
                runLimit = limit;
                runScript = script;
                return result;
            }
            public void uscript_closeRun(nint run) => uscript_closeRunDelegate(run);
            /// <summary>
            /// Returns a pointer to a NUL-terminated string owned by ICU, such as "Latn" for Latin,
            /// which the caller must not free.
            /// </summary>
            public IntPtr uscript_getShortName(UScriptCode scriptCode) => uscript_getShortNameDelegate(scriptCode);
            /// <summary>
            /// locale points to a NUL-terminated C string and text to a UTF-16 buffer of textLength
            /// units. ICU iterates that buffer in place, so it must stay pinned and unchanged until
            /// ubrk_close.
            /// </summary>
            public nint ubrk_open(UBreakIteratorType type, nint locale, nint text, int textLength, out UErrorCode errorCode) {
                UErrorCode code = UErrorCode.Success;
                var result = ubrk_openDelegate(type, locale, text, textLength, &code);
                errorCode = code;
                return result;
            }
            /// <summary>
            /// ubrk_first returns 0, the start of the text. ubrk_next returns each following
            /// boundary offset, and -1 once the last boundary has been passed.
            /// </summary>
            public int ubrk_first(UBreakIteratorHandle iterator) => ubrk_firstDelegate(iterator);
            public int ubrk_next(UBreakIteratorHandle iterator) => ubrk_nextDelegate(iterator);
            public void ubrk_close(nint iterator) => ubrk_closeDelegate(iterator);
            /// <summary>
            /// Reports the status of the boundary most recently returned by first or next; for a
            /// UBRK_LINE iterator the value falls in the ULineBreakTag ranges.
            /// </summary>
            public int ubrk_getRuleStatus(UBreakIteratorHandle iterator) => ubrk_getRuleStatusDelegate(iterator);
            /// <summary>
            /// character is a full code point, not a UTF-16 unit, so a surrogate pair must be
            /// combined before the call.
            /// </summary>
            public UScriptCode uscript_getScript(int character, out UErrorCode errorCode) {
                UErrorCode code = UErrorCode.Success;
                var result = uscript_getScriptDelegate(character, &code);
                errorCode = code;
                return result;
            }
        }
    }

    public static partial class HarfBuzzInterop {
        unsafe partial class HarfBuzzNativeMethods {
            readonly delegate* unmanaged[Cdecl]<SafeHandle, uint*, IntPtr> hb_buffer_get_glyph_infosDelegate;
            readonly delegate* unmanaged[Cdecl]<SafeHandle, uint*, IntPtr> hb_buffer_get_glyph_positionsDelegate;

            public HarfBuzzNativeMethods(INativeLibraryWrapper library) : base(library) {
                hb_buffer_createDelegate = (delegate* unmanaged[Cdecl]<IntPtr>)library.GetExport("hb_buffer_create");
                hb_buffer_destroyDelegate = (delegate* unmanaged[Cdecl]<IntPtr, void>)library.GetExport("hb_buffer_destroy");
                hb_buffer_add_utf16Delegate = (delegate* unmanaged[Cdecl]<SafeHandle, IntPtr, int, uint, int, void>)library.GetExport("hb_buffer_add_utf16");
                hb_buffer_set_directionDelegate = (delegate* unmanaged[Cdecl]<SafeHandle, hb_direction, void>)library.GetExport("hb_buffer_set_direction");
                hb_buffer_set_scriptDelegate = (delegate* unmanaged[Cdecl]<hb_buffer, hb_script_t, void>)library.GetExport("hb_buffer_set_script");
                hb_buffer_get_glyph_infosDelegate = (delegate* unmanaged[Cdecl]<SafeHandle, uint*, IntPtr>)library.GetExport("hb_buffer_get_glyph_infos");
                hb_buffer_get_glyph_positionsDelegate = (delegate* unmanaged[Cdecl]<SafeHandle, uint*, IntPtr>)library.GetExport("hb_buffer_get_glyph_positions");
                hb_shapeDelegate = (delegate* unmanaged[Cdecl]<SafeHandle, SafeHandle, IntPtr, int, void>)library.GetExport("hb_shape");
                hb_font_destroyDelegate = (delegate* unmanaged[Cdecl]<IntPtr, void>)library.GetExport("hb_font_destroy");
                hb_ft_font_create_referencedDelegate = (delegate* unmanaged[Cdecl]<FT_Face, IntPtr>)library.GetExport("hb_ft_font_create_referenced");
                hb_script_from_stringDelegate = (delegate* unmanaged[Cdecl]<IntPtr, int, hb_script_t>)library.GetExport("hb_script_from_string");
            }
            public IntPtr hb_buffer_create() => hb_buffer_createDelegate();
            /// <summary>
            /// Destroying the buffer also frees the arrays that the glyph info and position getters
            /// pointed into.
            /// </summary>
            public void hb_buffer_destroy(IntPtr buffer) => hb_buffer_destroyDelegate(buffer);
            /// <summary>
            /// The whole text is handed over as context, and only the itemLength units starting at
            /// itemOffset become glyphs, so a slice is shaped with its neighbours in view.
            /// </summary>
            public void hb_buffer_add_utf16(SafeHandle buffer, IntPtr text, int textLength, uint itemOffset, int itemLength) => hb_buffer_add_utf16Delegate(buffer, text, textLength, itemOffset, itemLength);
            /// <summary>
            /// Direction and script must be set on the buffer before hb_shape, because the shaping
            /// result depends on both.
            /// </summary>
            public void hb_buffer_set_direction(SafeHandle buffer, hb_direction direction) => hb_buffer_set_directionDelegate(buffer, direction);
            public void hb_buffer_set_script(hb_buffer buffer, hb_script_t script) => hb_buffer_set_scriptDelegate(buffer, script);
            /// <summary>
            /// Returns a pointer into the buffer's own array of length entries; it stays valid
            /// until the buffer is changed or destroyed and must not be freed. The positions array
            /// has the same length and order.
            /// </summary>
            public IntPtr hb_buffer_get_glyph_infos(SafeHandle buffer, out uint length) {
                uint count = 0;
                var result = hb_buffer_get_glyph_infosDelegate(buffer, &count);
                length = count;
                return result;
            }
            public IntPtr hb_buffer_get_glyph_positions(SafeHandle buffer, out uint length) {
                uint count = 0;
                var result = hb_buffer_get_glyph_positionsDelegate(buffer, &count);
                length = count;
                return result;
            }
            /// <summary>
            /// Shaping turns the buffer's characters into glyphs in place; passing IntPtr.Zero and
            /// 0 uses the font's default features.
            /// </summary>
            public void hb_shape(SafeHandle font, SafeHandle buffer, IntPtr features, int featureCount) => hb_shapeDelegate(font, buffer, features, featureCount);
            public void hb_font_destroy(IntPtr font) => hb_font_destroyDelegate(font);
            /// <summary>
            /// The created font takes its own reference on the FreeType face, so the face is not
            /// freed before hb_font_destroy.
            /// </summary>
            public IntPtr hb_ft_font_create_referenced(FT_Face face) => hb_ft_font_create_referencedDelegate(face);
            /// <summary>
            /// Maps an ISO 15924 tag, such as one returned by uscript_getShortName, to a HarfBuzz
            /// script; a length of -1 reads up to the terminating NUL.
            /// </summary>
            public hb_script_t hb_script_from_string(IntPtr name, int length) => hb_script_from_stringDelegate(name, length);
        }
    }

    public static partial class FreeTypeInterop {
        private unsafe partial class FreeTypeNativeMethods {
            private readonly delegate* unmanaged[Cdecl]<nint*, int> ft_Init_FreeTypeDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Library, nint, FT_Long, FT_Long, nint*, int> ft_New_Memory_FaceDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Outline*, FT_BBox*, int> ft_Outline_Get_CBoxDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_UInt, FT_SfntName*, int> ft_Get_Sfnt_NameDelegate;

            public FreeTypeNativeMethods(INativeLibraryWrapper library) : base(library) {
                // TryGetExport lets this name be absent, and the wrapper below then returns zero,
                // so callers must expect zero even for a known error code.
                ft_Error_StringDelegate = (delegate* unmanaged[Cdecl]<int, nint>)library.TryGetExport("FT_Error_String");
                ft_Init_FreeTypeDelegate = (delegate* unmanaged[Cdecl]<nint*, int>)library.GetExport("FT_Init_FreeType");
                ft_Done_FreeTypeDelegate = (delegate* unmanaged[Cdecl]<nint, int>)library.GetExport("FT_Done_FreeType");
                ft_New_Memory_FaceDelegate = (delegate* unmanaged[Cdecl]<FT_Library, nint, FT_Long, FT_Long, nint*, int>)library.GetExport("FT_New_Memory_Face");
                ft_Done_FaceDelegate = (delegate* unmanaged[Cdecl]<nint, int>)library.GetExport("FT_Done_Face");
                ft_Set_Char_SizeDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_F26Dot6, FT_F26Dot6, FT_UInt, FT_UInt, int>)library.GetExport("FT_Set_Char_Size");
                ft_Get_Sfnt_TableDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_Sfnt_Tag, nint>)library.GetExport("FT_Get_Sfnt_Table");
                ft_Load_GlyphDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_UInt, FT_LOAD, int>)library.GetExport("FT_Load_Glyph");
                ft_Get_Char_IndexDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_ULong, FT_UInt>)library.GetExport("FT_Get_Char_Index");
                ft_Outline_Get_CBoxDelegate = (delegate* unmanaged[Cdecl]<FT_Outline*, FT_BBox*, int>)library.GetExport("FT_Outline_Get_CBox");
                ft_Get_Sfnt_Name_CountDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_UInt>)library.GetExport("FT_Get_Sfnt_Name_Count");
                ft_Get_Sfnt_NameDelegate = (delegate* unmanaged[Cdecl]<FT_Face, FT_UInt, FT_SfntName*, int>)library.GetExport("FT_Get_Sfnt_Name");
            }
            // FT_Error_String is missing from FreeType builds without error strings.
            public nint FT_Error_String(int error) => ft_Error_StringDelegate == null ? nint.Zero : ft_Error_StringDelegate(error);
            /// <summary>
            /// Returns FreeType's error code, which is 0 on success. The library handle means
            /// something only in that case, and is released with FT_Done_FreeType after all of its
            /// faces are done.
            /// </summary>
            public int FT_Init_FreeType(out nint library) {
                nint result = 0;
                var error = ft_Init_FreeTypeDelegate(&result);
                library = result;
                return error;
            }
            public int FT_Done_FreeType(nint library) => ft_Done_FreeTypeDelegate(library);
            /// <summary>
            /// FreeType reads the font directly from fileBase without copying it, so that memory
            /// must stay pinned and alive until FT_Done_Face. faceIndex selects a face in a
            /// collection and is 0 for a single font.
            /// </summary>
            public int FT_New_Memory_Face(FT_Library library, nint fileBase, FT_Long fileSize, FT_Long faceIndex, out nint face) {
                nint result = 0;
                var error = ft_New_Memory_FaceDelegate(library, fileBase, fileSize, faceIndex, &result);
                face = result;
                return error;
            }
            public int FT_Done_Face(nint face) => ft_Done_FaceDelegate(face);
            /// <summary>
            /// Sizes are 26.6 fixed point with 64 units to a point, so 12 points is 768. A width of
            /// 0 means the same as the height, resolutions are in dots per inch, and 0 for both
            /// resolutions gives 72.
            /// </summary>
            public int FT_Set_Char_Size(FT_Face face, FT_F26Dot6 width, FT_F26Dot6 height, FT_UInt horzResolution, FT_UInt vertResolution) => ft_Set_Char_SizeDelegate(face, width, height, horzResolution, vertResolution);
            /// <summary>
            /// Returns a pointer to a table kept in the face, or zero when the font lacks that
            /// table; the pointer lives as long as the face.
            /// </summary>
            public nint FT_Get_Sfnt_Table(FT_Face face, FT_Sfnt_Tag tag) => ft_Get_Sfnt_TableDelegate(face, tag);
            /// <summary>
            /// The glyph loads into the face's single glyph slot and replaces the previous glyph,
            /// so its outline must be read before the next load.
            /// </summary>
            public int FT_Load_Glyph(FT_Face face, FT_UInt glyphIndex, FT_LOAD flags) => ft_Load_GlyphDelegate(face, glyphIndex, flags);
            /// <summary>
            /// Returns 0, the missing-glyph index, when the font has no glyph for the code point.
            /// </summary>
            public FT_UInt FT_Get_Char_Index(FT_Face face, FT_ULong charcode) => ft_Get_Char_IndexDelegate(face, charcode);
            /// <summary>
            /// fixed pins the two structs because a ref may point into a heap object that the
            /// collector could move during the native call. The box comes back in the outline's
            /// 26.6 units and is the control box, which can be larger than the tight bounds.
            /// </summary>
            public void FT_Outline_Get_CBox(ref FT_Outline outline, ref FT_BBox box) {
                fixed (FT_Outline* o = &outline)
                fixed (FT_BBox* b = &box)
                    ft_Outline_Get_CBoxDelegate(o, b);
            }
            /// <summary>
            /// Valid indices for FT_Get_Sfnt_Name run from 0 to this count minus 1.
            /// </summary>
            public FT_UInt FT_Get_Sfnt_Name_Count(FT_Face face) => ft_Get_Sfnt_Name_CountDelegate(face);
            /// <summary>
            /// The entry's string is raw bytes owned by the face, not NUL-terminated. They are
            /// encoded as the entry's platform and encoding ids say (see TT_PLATFORM, TT_MS_ID and
            /// TT_MAC_ID); a Microsoft Unicode entry is big-endian UTF-16. A nonzero return means
            /// the entry was not read.
            /// </summary>
            public int FT_Get_Sfnt_Name(FT_Face face, FT_UInt index, ref FT_SfntName name) {
                fixed (FT_SfntName* n = &name)
                    return ft_Get_Sfnt_NameDelegate(face, index, n);
            }
        }
    }

    public static partial class FontConfigInterop {
        private unsafe partial class FontConfigNativeMethods {
            private readonly delegate* unmanaged[Cdecl]<FcConfig, FcPattern, FcResult*, FcPattern> fcFontMatchDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, int, int*, FcResult> fcPatternGetIntegerDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, int, nint*, FcResult> fcPatternGetStringDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, int, int*, FcResult> fcPatternGetBoolDelegate;

            public FontConfigNativeMethods(INativeLibraryWrapper library) : base(library) {
                fcInitDelegate = (delegate* unmanaged[Cdecl]<int>)library.GetExport("FcInit");
                fcFiniDelegate = (delegate* unmanaged[Cdecl]<void>)library.GetExport("FcFini");
                fcInitLoadConfigAndFontsDelegate = (delegate* unmanaged[Cdecl]<FcConfig>)library.GetExport("FcInitLoadConfigAndFonts");
                fcConfigDestroyDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("FcConfigDestroy");
                fcPatternDestroyDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("FcPatternDestroy");
                fcConfigSubstituteDelegate = (delegate* unmanaged[Cdecl]<FcConfig, FcPattern, FcMatchKind, int>)library.GetExport("FcConfigSubstitute");
                fcDefaultSubstituteDelegate = (delegate* unmanaged[Cdecl]<FcPattern, int>)library.GetExport("FcDefaultSubstitute");
                fcFontMatchDelegate = (delegate* unmanaged[Cdecl]<FcConfig, FcPattern, FcResult*, FcPattern>)library.GetExport("FcFontMatch");
                fcPatternGetIntegerDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, int, int*, FcResult>)library.GetExport("FcPatternGetInteger");
                fcPatternGetStringDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, int, nint*, FcResult>)library.GetExport("FcPatternGetString");
                fcPatternGetBoolDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, int, int*, FcResult>)library.GetExport("FcPatternGetBool");
                fcPatternAddIntegerDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, int, int>)library.GetExport("FcPatternAddInteger");
                fcPatternAddStringDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, nint, int>)library.GetExport("FcPatternAddString");
                fcNameParseDelegate = (delegate* unmanaged[Cdecl]<nint, FcPattern>)library.GetExport("FcNameParse");
                fcPatternAddBoolDelegate = (delegate* unmanaged[Cdecl]<FcPattern, nint, int, int>)library.GetExport("FcPatternAddBool");
                fcObjectSetDestroyDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("FcObjectSetDestroy");
                fcObjectSetCreateDelegate = (delegate* unmanaged[Cdecl]<FcObjectSet>)library.GetExport("FcObjectSetCreate");
                fcPatternCreateDelegate = (delegate* unmanaged[Cdecl]<FcPattern>)library.GetExport("FcPatternCreate");
                fcFontSetDestroyDelegate = (delegate* unmanaged[Cdecl]<nint, void>)library.GetExport("FcFontSetDestroy");
                fcFontListDelegate = (delegate* unmanaged[Cdecl]<nint, FcPattern, FcObjectSet, FcFontSet>)library.GetExport("FcFontList");
                fcObjectSetAddDelegate = (delegate* unmanaged[Cdecl]<FcObjectSet, nint, int>)library.GetExport("FcObjectSetAdd");
                fcPatternDuplicateDelegate = (delegate* unmanaged[Cdecl]<nint, FcPattern>)library.GetExport("FcPatternDuplicate");
            }
            /// <summary>
            /// FcInit loads the default configuration. FcFini releases the library's global state
            /// and belongs after the last use of anything Fontconfig returned.
            /// </summary>
            public int FcInit() => fcInitDelegate();
            public void FcFini() => fcFiniDelegate();
            public FcConfig FcInitLoadConfigAndFonts() => fcInitLoadConfigAndFontsDelegate();
            public void FcConfigDestroy(nint config) => fcConfigDestroyDelegate(config);
            public void FcPatternDestroy(nint pattern) => fcPatternDestroyDelegate(pattern);
            /// <summary>
            /// Applies the config's rules of the given kind to the pattern. Matching calls this
            /// with FcMatchPattern, then FcDefaultSubstitute, then FcFontMatch, in that order.
            /// </summary>
            public int FcConfigSubstitute(FcConfig config, FcPattern pattern, FcMatchKind kind) => fcConfigSubstituteDelegate(config, pattern, kind);
            // The one-argument form is FcDefaultSubstitute.
            public int FcConfigSubstitute(FcPattern pattern) => fcDefaultSubstituteDelegate(pattern);
            /// <summary>
            /// result starts as a match and is overwritten by the call. On failure the returned
            /// pattern is null; otherwise it is a new pattern that the caller releases with
            /// FcPatternDestroy.
            /// </summary>
            public FcPattern FcFontMatch(FcConfig config, FcPattern pattern, out FcResult result) {
                FcResult r = FcResult.FcResultMatch;
                var match = fcFontMatchDelegate(config, pattern, &r);
                result = r;
                return match;
            }
            /// <summary>
            /// name points to a NUL-terminated object name, and index picks among that object's
            /// values; any result other than FcResultMatch leaves value at 0 or meaningless.
            /// </summary>
            public FcResult FcPatternGetInteger(FcPattern pattern, nint name, int index, out int value) {
                int v = 0;
                var r = fcPatternGetIntegerDelegate(pattern, name, index, &v);
                value = v;
                return r;
            }
            /// <summary>
            /// The string pointer belongs to the pattern and is valid only until that pattern is
            /// destroyed, so it must be copied first if needed later.
            /// </summary>
            public FcResult FcPatternGetString(FcPattern pattern, nint name, int index, out nint value) {
                nint v = 0;
                var r = fcPatternGetStringDelegate(pattern, name, index, &v);
                value = v;
                return r;
            }
            /// <summary>
            /// Fontconfig's FcBool is an int in which any nonzero value means true.
            /// </summary>
            public FcResult FcPatternGetBool(FcPattern pattern, nint name, int index, out int value) {
                int v = 0;
                var r = fcPatternGetBoolDelegate(pattern, name, index, &v);
                value = v;
                return r;
            }
            public int FcPatternAddInteger(FcPattern pattern, nint name, int value) => fcPatternAddIntegerDelegate(pattern, name, value);
            public int FcPatternAddString(FcPattern pattern, nint name, nint value) => fcPatternAddStringDelegate(pattern, name, value);
            /// <summary>
            /// Parses a Fontconfig name string, such as a family name followed by :bold, into a new
            /// pattern that must be destroyed after use.
            /// </summary>
            public FcPattern FcNameParse(nint name) => fcNameParseDelegate(name);
            public int FcPatternAddBool(FcPattern pattern, nint name, int value) => fcPatternAddBoolDelegate(pattern, name, value);
            public FcObjectSet FcObjectSetCreate() => fcObjectSetCreateDelegate();
            public void FcObjectSetDestroy(nint set) => fcObjectSetDestroyDelegate(set);
            public FcPattern FcPatternCreate() => fcPatternCreateDelegate();
            public void FcFontSetDestroy(nint fontSet) => fcFontSetDestroyDelegate(fontSet);
            /// <summary>
            /// A config of zero means the current configuration. The returned set holds one pattern
            /// per font, carrying only the objects named in objectSet, and is freed with
            /// FcFontSetDestroy.
            /// </summary>
            public FcFontSet FcFontList(nint config, FcPattern pattern, FcObjectSet objectSet) => fcFontListDelegate(config, pattern, objectSet);
            public int FcObjectSetAdd(FcObjectSet objectSet, nint name) => fcObjectSetAddDelegate(objectSet, name);
            public FcPattern FcPatternDuplicate(nint pattern) => fcPatternDuplicateDelegate(pattern);
        }
    }
}
