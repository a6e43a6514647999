/*
 * Wraps the native FreeType library. Function pointers load lazily on first use, nonzero error
 * codes become ExternalException with FreeType's own message, and face creation and destruction
 * are serialized on the shared library object. No initialization runs when the library loads;
 * FT_Init_FreeType is a separate call that returns the library handle.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop
{

    /// <summary>
    /// Holds a 64-bit value. Converting from int widens. Converting back to int keeps only the low
    /// 32 bits in an unchecked context, so 4294967301 (2^32 + 5) becomes 5.
    /// </summary>
    public struct CLong
    {
        public static implicit operator CLong(int v) => new CLong { value = v };
        public static implicit operator int(CLong v) => (int)v.value;
        long value;

    }
    public static partial class FreeTypeInterop
    {


        private static System.Lazy<FreeTypeNativeMethods> nativeMethods;
        /// <summary>
        /// The null-forgiving operator relies on the static constructor having already set the
        /// field.
        /// </summary>
        private static FreeTypeNativeMethods NativeMethods => nativeMethods!.Value;

        static FreeTypeInterop()
        {
            nativeMethods = new(() => {
                return new (new SimpleNativeLibraryWrapper(NativeLibraryProvider.LibFreeTypePath ?? "libfreetype.so.6"));
            });
        }
        /// <summary>
        /// FreeType reports success as 0. Any other code throws, with the message looked up through
        /// FT_Error_String.
        /// </summary>
        private static void CheckFT_Error(int error)
        {
            if (error != 0)
                throw new ExternalException($"FreeType Error: {error}, Error message: {FT_Error_String(error)}");
        }
        private static string FT_Error_String(int error_code)
        {
            var str = NativeMethods.FT_Error_String(error_code);
            // A null pointer from FreeType gives an empty message rather than an exception.
            return str != nint.Zero ? Marshal.PtrToStringAnsi(str) : "";
        }
        public static nint FT_Init_FreeType()
        {
            CheckFT_Error(NativeMethods.FT_Init_FreeType(out var library));
            return library;
        }
        public static void FT_Done_FreeType(nint library)
        {
            CheckFT_Error(NativeMethods.FT_Done_FreeType(library));
        }

        public static nint FT_New_Memory_Face(nint fileBase, FT_Long file_size, FT_Long face_index)
        {
            // Face creation and face destruction lock the same library object, because FreeType
            // needs these operations on one library to be serialized. The other wrappers here take
            // no lock.
            lock (FT_Library.Library)
            {
                CheckFT_Error(NativeMethods.FT_New_Memory_Face(FT_Library.Library, fileBase, file_size, face_index, out var face_address));
                return face_address;

            }
        }
        public static void FT_Done_Face(nint face)
        {
            lock (FT_Library.Library)
            {
                CheckFT_Error(NativeMethods.FT_Done_Face(face));
            }
        }

        public static void FT_Set_Char_Size(FT_Face face, FT_F26Dot6 char_width, FT_F26Dot6 char_height, FT_UInt horz_resolution, FT_UInt vert_resolution)
        {
            CheckFT_Error(NativeMethods.FT_Set_Char_Size(face, char_width, char_height, horz_resolution, vert_resolution));
        }

        /// <summary>
        /// Returns a pointer to the requested table, or zero when the face lacks it; no error check
        /// is made.
        /// </summary>
        public static nint FT_Get_Sfnt_Table(FT_Face face, FT_Sfnt_Tag tag)
        {
            return NativeMethods.FT_Get_Sfnt_Table(face, tag);
        }

        public static void FT_Load_Glyph(FT_Face face, FT_UInt glyph_index, FT_LOAD load_flags)
        {
            CheckFT_Error(NativeMethods.FT_Load_Glyph(face, glyph_index, load_flags));
        }

        /// <summary>
        /// FreeType returns glyph index 0 when the face has no glyph for the character code.
        /// </summary>
        public static uint FT_Get_Char_Index(FT_Face face, FT_ULong charcode)
        {
            return (uint)NativeMethods.FT_Get_Char_Index(face, charcode);
        }

        /// <summary>
        /// The box starts zeroed and the native call fills it; the outline is passed by reference
        /// rather than copied.
        /// </summary>
        public static FT_BBox FT_Outline_Get_CBox(ref FT_Outline outline)
        {
            FT_BBox box = default;
            NativeMethods.FT_Outline_Get_CBox(ref outline, ref box);
            return box;
        }

        public static uint FT_Get_Sfnt_Name_Count(FT_Face face)
            => (uint)NativeMethods.FT_Get_Sfnt_Name_Count(face);

        /// <summary>
        /// The native call fills the name record through a reference; an invalid index produces a
        /// nonzero error, which throws.
        /// </summary>
        public static FT_SfntName FT_Get_Sfnt_Name(FT_Face face, FT_UInt idx)
        {
            FT_SfntName r = default;
            CheckFT_Error(NativeMethods.FT_Get_Sfnt_Name(face, idx, ref r));
            return r;
        }
        private unsafe partial class FreeTypeNativeMethods : NativeMethodsBase
        {
            /// <summary>
            /// Unmanaged Cdecl function pointers whose signatures mirror the FreeType exports.
            /// </summary>
            private readonly delegate* unmanaged[Cdecl]<int, nint> ft_Error_StringDelegate;

            private readonly delegate* unmanaged[Cdecl]<nint, int> ft_Done_FreeTypeDelegate;

            private readonly delegate* unmanaged[Cdecl]<nint, int> ft_Done_FaceDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_F26Dot6, FT_F26Dot6, FT_UInt, FT_UInt, int> ft_Set_Char_SizeDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_Sfnt_Tag, nint> ft_Get_Sfnt_TableDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_UInt, FT_LOAD, int> ft_Load_GlyphDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_ULong, FT_UInt> ft_Get_Char_IndexDelegate;
            private readonly delegate* unmanaged[Cdecl]<FT_Face, FT_UInt> ft_Get_Sfnt_Name_CountDelegate;

        }
    }
}
