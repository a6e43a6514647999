/*
 * Finds and loads the ICU common library and records the suffix its exported symbols carry. A
 * configured path wins; otherwise it probes versioned file names from the newest major version
 * down, first major-only names and then major.minor names, and keeps the first that loads. The
 * suffix is found by looking up u_strlen under plain, major and major-minor names, and GetExport
 * and TryGetExport append it to every name they resolve. Dispose frees the library handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    public class ICULibraryWrapper : INativeLibraryWrapper {
        /// <summary>
        /// Probe range: majors 80 down to 55, minors 5 down to 1; the major-only pass tries
        /// libicuuc.so.80 first and libicuuc.so.55 last.
        /// </summary>
        const int MIN_MAJOR_ICU_VERSION = 55;
        const int MAX_MAJOR_ICU_VERSION = 80;

        const int MIN_MINOR_ICU_VERSION = 1;
        const int MAX_MINOR_ICU_VERSION = 5;

        const string LIB_BASE_NAME = "libicuuc.so";
        const string SYMBOL_NAME = "u_strlen";

        public static ICULibraryWrapper LoadICU(INativeLibraryLoader loader) {
            if (NativeLibraryProvider.LibICUPath != null)
                return new ICULibraryWrapper(loader, loader.Load(NativeLibraryProvider.LibICUPath), NativeLibraryProvider.LibICUSymbolSuffix ?? "");

            // Every major-only name is tried before any major.minor name, so libicuuc.so.70 is
            // chosen over libicuuc.so.80.1.
            var result = TryLoadWithMajorVersion(loader) ?? TryLoadWithMinorAndMajorVersion(loader);
            if(result == null)
                throw new ExternalException("Cannot load library: " + LIB_BASE_NAME);

            return result;
        }
        static ICULibraryWrapper TryLoadWithMajorVersion(INativeLibraryLoader loader) {
            for(var majorVersion = MAX_MAJOR_ICU_VERSION; majorVersion >= MIN_MAJOR_ICU_VERSION; majorVersion--) {
                var result = TryLoadICULibrary(loader, majorVersion, null);
                if(result != null)
                    return result;
            }
            return null;
        }
        static ICULibraryWrapper TryLoadWithMinorAndMajorVersion(INativeLibraryLoader loader) {
            for(var majorVersion = MAX_MAJOR_ICU_VERSION; majorVersion >= MIN_MAJOR_ICU_VERSION; majorVersion--) {
                for(var minorVersion = MAX_MINOR_ICU_VERSION; minorVersion >= MIN_MINOR_ICU_VERSION; minorVersion--) {
                    var result = TryLoadICULibrary(loader, majorVersion, minorVersion);
                    if(result != null)
                        return result;
                }
            }
            return null;
        }
        static ICULibraryWrapper TryLoadICULibrary(INativeLibraryLoader loader, int majorVersion, int? minorVersion) {
            var libraryPath = LIB_BASE_NAME + "." + majorVersion;
            if(minorVersion.HasValue)
                libraryPath += "." + minorVersion;
            if(!loader.TryLoad(libraryPath, out var libraryHandle))
                return null;
            // The suffix is null when u_strlen is found under none of the probed names; appending
            // null to a string in C# adds nothing, so lookups then use plain names.
            var suffix = FindSuffix(loader, libraryHandle, majorVersion, minorVersion);
            return new ICULibraryWrapper(loader, libraryHandle, suffix);
        }
        static string FindSuffix(INativeLibraryLoader loader, nint libraryHandle, int majorVersion, int? minorVersion) {
            var handle = loader.TryGetExport(libraryHandle, SYMBOL_NAME, out var nint);
            if(handle)
                return ""; // no suffix

            // Example: major 72 with minor 1 probes u_strlen, then u_strlen_72, then
            // u_strlen_72_1.
            var suffix = "_" + majorVersion;
            handle = loader.TryGetExport(libraryHandle, SYMBOL_NAME + suffix, out nint);
            if(handle) // major version suffix
                return suffix;

            if(minorVersion != null) {
                suffix += "_" + minorVersion;
                handle = loader.TryGetExport(libraryHandle, SYMBOL_NAME + suffix, out nint);
                if(handle) // minor version suffix
                    return suffix;
            }
            return null;
        }

        readonly INativeLibraryLoader loader;
        readonly nint libraryHandle;
        readonly string suffix;

        ICULibraryWrapper(INativeLibraryLoader loader, nint libraryHandle, string suffix) {
            this.loader = loader;
            this.libraryHandle = libraryHandle;
            this.suffix = suffix;
        }

        public nint GetExport(string name) {
            return loader.GetExport(libraryHandle, name + suffix);
        }
        public nint TryGetExport(string name) {
            return loader.TryGetExport(libraryHandle, name + suffix, out nint result) ? result : IntPtr.Zero;
        }
        public void Dispose() {
            loader.Free(libraryHandle);
        }
    }
}
