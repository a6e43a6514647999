/*
 * Static entry points to ICU script-run and line-break functions, resolved lazily from the ICU
 * library. The first call to any wrapper builds ICUNativeMethods through ICULibraryWrapper.LoadICU
 * with the shared loader, so a missing library surfaces as an exception at that call rather than
 * when the type loads. Wrappers whose native call reports a UErrorCode check it and throw
 * ExternalException; the others pass results straight through.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    internal static partial class ICUInterop {
        static Lazy<ICUNativeMethods> nativeMethods;
        static ICUNativeMethods NativeMethods => nativeMethods.Value;

        static ICUInterop() {
            nativeMethods = new Lazy<ICUNativeMethods>(() => new ICUNativeMethods(ICULibraryWrapper.LoadICU(NativeLibraryLoader.Instance)));
        }
        /// <summary>
        /// Only codes greater than Success throw; the message uses the enum member name, which is
        /// null for a value the enum does not define, leaving just the prefix.
        /// </summary>
        static void CheckErrorCode(UErrorCode errorCode) {
            if(errorCode > UErrorCode.Success)
                throw new ExternalException("ICU Error: " + Enum.GetName(typeof(UErrorCode), errorCode));
        }

        /// <summary>
        /// Opens a script-run iterator over length code units at pointer and returns the raw
        /// handle; ICU reads that memory until the run is closed, which is why UScriptRun keeps its
        /// marshaler alive.
        /// </summary>
        public static nint uscript_openRun(nint pointer, int length) {
            UErrorCode errorCode;
            nint objectHandle = NativeMethods.uscript_openRun(pointer, length, out errorCode);
            CheckErrorCode(errorCode);
            return objectHandle;
        }

        public static bool uscript_nextRun(UScriptRun scriptRun, out int runStart, out int runLimit, out UScriptCode runScript) {
            return NativeMethods.uscript_nextRun(scriptRun, out runStart, out runLimit, out runScript);
        }
        public static void uscript_closeRun(nint run) {
            NativeMethods.uscript_closeRun(run);
        }
        public static string uscript_getShortName(UScriptCode scriptCode) {
            var name = NativeMethods.uscript_getShortName(scriptCode);
            // A zero pointer from ICU becomes null rather than an empty string.
            return (name != IntPtr.Zero) ? Marshal.PtrToStringAnsi(name) : null;
        }
        public static nint ubrk_open(UBreakIteratorType type, nint text, int textLength) {
            UErrorCode errorCode;
            // Passes a zero locale pointer, so ICU uses its default locale for the break rules.
            nint objectHandle = NativeMethods.ubrk_open(type, IntPtr.Zero, text, textLength, out errorCode);
            CheckErrorCode(errorCode);
            return objectHandle;
        }
        public static int ubrk_first(UBreakIteratorHandle iterator) {
            return NativeMethods.ubrk_first(iterator);
        }
        public static int ubrk_next(UBreakIteratorHandle iterator) {
            return NativeMethods.ubrk_next(iterator);
        }
        public static void ubrk_close(nint iterator) {
            NativeMethods.ubrk_close(iterator);
        }
        public static int ubrk_getRuleStatus(UBreakIteratorHandle iterator) {
            return NativeMethods.ubrk_getRuleStatus(iterator);
        }
        public static UScriptCode uscript_getScript(int character) {
            UErrorCode errorCode;
            var result = NativeMethods.uscript_getScript(character, out errorCode);
            CheckErrorCode(errorCode);
            return result;
        }

        unsafe partial class ICUNativeMethods : NativeMethodsBase {
            /// <summary>
            /// Unmanaged cdecl function pointers for ICU exports, fixed once the instance is
            /// constructed.
            /// </summary>
            readonly delegate* unmanaged[Cdecl]<nint, void> uscript_closeRunDelegate;
            readonly delegate* unmanaged[Cdecl]<UScriptCode, IntPtr> uscript_getShortNameDelegate;
            readonly delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int> ubrk_firstDelegate;
            readonly delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int> ubrk_nextDelegate;
            readonly delegate* unmanaged[Cdecl]<nint, void> ubrk_closeDelegate;
            readonly delegate* unmanaged[Cdecl]<UBreakIteratorHandle, int> ubrk_getRuleStatusDelegate;
        }
    }
}
