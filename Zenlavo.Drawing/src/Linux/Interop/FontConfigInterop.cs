/*
 * Wraps the native fontconfig library in static methods that encode property names as UTF-8, call
 * the function pointers held by the nested native-methods object, and turn failure codes into
 * ExternalException. A Lazy initializer loads the library and calls FcInit on the first call to
 * any wrapper, and every later call reuses that same object. Getters read the first value (index
 * 0) of a pattern property, and the Add methods append a value to a property. Handles come back as
 * SafeHandle types whose ReleaseHandle calls the destroy wrappers here.
 */
using Zenlavo.Drawing.Skia.Properties;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Zenlavo.Drawing.Linux.Interop
{
    public static partial class FontConfigInterop
    {
        /// <summary>
        /// Native FcBool values, used to read boolean results and to build boolean arguments.
        /// </summary>
        private const int FcFalse = 0;
        private const int FcTrue = 1;

        static FontConfigInterop()
        {
            
            // A Lazy built from a factory uses execution-and-publication thread safety, so
            // concurrent first calls still load the library only once. The path comes from
            // NativeLibraryProvider when it is set, otherwise from the default shared object name.
            nativeMethods = new Lazy<FontConfigNativeMethods>(() => {
                var result = new FontConfigNativeMethods(new SimpleNativeLibraryWrapper(NativeLibraryProvider.LibFontConfigPath ?? "libfontconfig.so.1"));
                result.FcInit();
                return result;
            });
        }
        /// <summary>
        /// Used by the property getters: any FcResult other than Match, such as a missing property
        /// or a type mismatch, becomes an ExternalException that names the calling wrapper, which
        /// CallerMemberName fills in.
        /// </summary>
        private static void CheckFcResult(FcResult value, [CallerMemberName] string methodName = "")
        {
            if (value != FcResult.Match)
                throw new ExternalException(string.Format(Skia.Properties.Resources.FontConfigErrorWithErrorCode, methodName, value));
        }
        /// <summary>
        /// Used by calls that return an FcBool: only FcFalse (0) throws, and any nonzero value
        /// counts as success.
        /// </summary>
        private static void CheckResult(int result, [CallerMemberName] string methodName = "")
        {
            if (result == FcFalse)
                throw new ExternalException(string.Format(Skia.Properties.Resources.FontConfigGenericError, methodName));
        }

        public static void FcInit() => CheckResult(NativeMethods.FcInit());
        public static void FcFini() => NativeMethods.FcFini();
        public static FcConfig FcInitLoadConfigAndFonts() => NativeMethods.FcInitLoadConfigAndFonts();
        public static void FcConfigDestroy(IntPtr config) => NativeMethods.FcConfigDestroy(config);
        public static void FcPatternDestroy(IntPtr pattern) => NativeMethods.FcPatternDestroy(pattern);
        public static void FcConfigSubstitute(FcConfig config, FcPattern pattern, FcMatchKind matchKind) => CheckResult(NativeMethods.FcConfigSubstitute(config, pattern, matchKind));
        public static void FcDefaultSubstitute(FcPattern pattern) => NativeMethods.FcConfigSubstitute(pattern);
        public static FcPattern FcFontMatch(FcConfig config, FcPattern pattern, out FcResult result) => NativeMethods.FcFontMatch(config, pattern, out result);
        /// <summary>
        /// With throwIfFailed false, a missing or unreadable property yields null, so callers can
        /// substitute a default. With true, the method either throws or returns a value and never
        /// returns null.
        /// </summary>
        public static int? FcPatternGetInteger(FcPattern pattern, string propertyName, bool throwIfFailed)
        {
            // The marshaler is disposed when the method exits, so its pointer is valid only for
            // the native call below.
            using var marshaler = new StringMarshalerUtf8(propertyName);
            var result = NativeMethods.FcPatternGetInteger(pattern, marshaler.Pointer, 0, out var value);
            if (throwIfFailed)
                CheckFcResult(result);
            else if (result != FcResult.Match) return null;
            return value;
        }
        public static string FcPatternGetString(FcPattern pattern, string propertyName)
        {
            using var marshaler = new StringMarshalerUtf8(propertyName);
            CheckFcResult(NativeMethods.FcPatternGetString(pattern, marshaler.Pointer, 0, out var value));
            // value points into native memory. Bytes are copied until the terminating zero and
            // then decoded as UTF-8, so the returned managed string does not depend on the pattern
            // afterwards. For example, bytes 41 42 00 give "AB".
            var nativeBytes = new List<byte>(10);
            var index = 0;
            while(true)
            {
                var b = Marshal.ReadByte(value, index);
                if (b == 0)
                    break;
                nativeBytes.Add(b);
                index++;
            }
            return Encoding.UTF8.GetString(nativeBytes.ToArray());
        }
        public static bool FcPatternGetBool(FcPattern pattern, string propertyName)
        {
            using var marshaler = new StringMarshalerUtf8(propertyName);
            CheckFcResult(NativeMethods.FcPatternGetBool(pattern, marshaler.Pointer, 0, out var value));
            // Any nonzero FcBool reads as true.
            return value != FcFalse;
        }
        public static void AddInt(FcPattern pattern, string propertyName, int value)
        {
            using var marshaler = new StringMarshalerUtf8(propertyName);
            CheckResult(NativeMethods.FcPatternAddInteger(pattern, marshaler.Pointer, value));
        }
        public static void AddString(FcPattern pattern, string propertyName, string value)
        {
            using var nameMarshaler = new StringMarshalerUtf8(propertyName);
            // Both marshalers stay alive until after the native call, and FcPatternAddString
            // copies the value into the pattern.
            using var valueMarshaler = new StringMarshalerUtf8(value);
            CheckResult(NativeMethods.FcPatternAddString(pattern, nameMarshaler.Pointer, valueMarshaler.Pointer));
        }
        /// <summary>
        /// Parses a fontconfig name string into a new pattern that the caller owns; the result is
        /// not checked here.
        /// </summary>
        public static FcPattern FcNameParse(string name)
        {
            using var marshaler = new StringMarshalerUtf8(name);
            return NativeMethods.FcNameParse(marshaler.Pointer);
        }
        public static void FcPatternAddBool(FcPattern pattern, string propertyName, bool value)
        {
            using var marshaler = new StringMarshalerUtf8(propertyName);
            CheckResult(NativeMethods.FcPatternAddBool(pattern, marshaler.Pointer, value ? FcTrue : FcFalse));
        }
        /// <summary>
        /// Create wrappers return fresh handles owned by the caller; disposing a handle runs the
        /// matching destroy wrapper.
        /// </summary>
        public static FcObjectSet FcObjectSetCreate() => NativeMethods.FcObjectSetCreate();
        public static void FcObjectSetDestroy(IntPtr set) => NativeMethods.FcObjectSetDestroy(set);
        public static FcPattern FcPatternCreate() => NativeMethods.FcPatternCreate();
        public static void FcFontSetDestroy(IntPtr fontSet) => NativeMethods.FcFontSetDestroy(fontSet);
        /// <summary>
        /// config is a raw pointer so that callers can pass IntPtr.Zero to select the current
        /// configuration.
        /// </summary>
        public static FcFontSet FcFontList(IntPtr config, FcPattern pattern, FcObjectSet objSet) => NativeMethods.FcFontList(config, pattern, objSet);
        public static void FcObjectSetAdd(FcObjectSet objectSet, string propertyName)
        {
            using var marshaler = new StringMarshalerUtf8(propertyName);
            CheckResult(NativeMethods.FcObjectSetAdd(objectSet, marshaler.Pointer));
        }
        /// <summary>
        /// Takes a raw pointer so that a pattern borrowed from a font set can be copied into a
        /// handle the caller owns.
        /// </summary>
        public static FcPattern FcPatternDuplicate(IntPtr pattern) => NativeMethods.FcPatternDuplicate(pattern);
        /// <summary>
        /// Reading Value forces the Lazy on first use.
        /// </summary>
        private static FontConfigNativeMethods NativeMethods => nativeMethods.Value;


        private unsafe partial class FontConfigNativeMethods : NativeMethodsBase
        {
            /// <summary>
            /// Each field is an unmanaged Cdecl function pointer whose signature mirrors a
            /// fontconfig export. The destroy functions take a raw nint because ReleaseHandle only
            /// has the raw handle.
            /// </summary>
            private readonly delegate* unmanaged[Cdecl]<int> fcInitDelegate;
            private readonly delegate* unmanaged[Cdecl]<void> fcFiniDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcConfig> fcInitLoadConfigAndFontsDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, void> fcConfigDestroyDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, void> fcPatternDestroyDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcConfig, FcPattern, FcMatchKind, int> fcConfigSubstituteDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, int> fcDefaultSubstituteDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, int, int> fcPatternAddIntegerDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, nint, int> fcPatternAddStringDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, FcPattern> fcNameParseDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern, nint, int, int> fcPatternAddBoolDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, void> fcObjectSetDestroyDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcObjectSet> fcObjectSetCreateDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcPattern> fcPatternCreateDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, void> fcFontSetDestroyDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, FcPattern, FcObjectSet, FcFontSet> fcFontListDelegate;
            private readonly delegate* unmanaged[Cdecl]<FcObjectSet, nint, int> fcObjectSetAddDelegate;
            private readonly delegate* unmanaged[Cdecl]<nint, FcPattern> fcPatternDuplicateDelegate;
        }

        /// <summary>
        /// Set by the static constructor and read only through NativeMethods.
        /// </summary>
        private static System.Lazy<FontConfigNativeMethods> nativeMethods;
    }
}
