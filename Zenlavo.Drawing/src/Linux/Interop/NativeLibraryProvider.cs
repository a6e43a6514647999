/*
 * Reads optional native library paths and the ICU symbol suffix from the appSettings of this
 * assembly's own configuration file, once, in the static constructor. Each property is null when
 * its key is absent or empty, and any exception while opening or reading the configuration is
 * swallowed, leaving every property not yet assigned at that point null.
 */
using System.Configuration;

namespace Zenlavo.Drawing.Linux.Interop {
    public static class NativeLibraryProvider {
        const string LIBICU_PATH_KEY_NAME = "LibICUPath";
        const string LIBICU_SYMBOL_SUFFIX_KEY_NAME = "LibICUSymbolSuffix";
        const string LIBFREETYPE_PATH_KEY_NAME = "LibFreeTypePath";
        const string LIBHARFBUZZ_PATH_KEY_NAME = "LibHarfBuzzPath";
        const string LIBFONTCONFIG_PATH_KEY_NAME = "LibFontConfigPath";

        public static string LibICUPath { get; }
        public static string LibICUSymbolSuffix { get; }
        public static string LibFreeTypePath { get; }
        public static string LibHarfBuzzPath { get; }
        public static string LibFontConfigPath { get; }

        static NativeLibraryProvider() {
            try {
                var configuration = ConfigurationManager.OpenExeConfiguration(typeof(NativeLibraryProvider).Assembly.Location);
                LibICUPath = GetAppSetting(configuration, LIBICU_PATH_KEY_NAME);
                LibICUSymbolSuffix = GetAppSetting(configuration, LIBICU_SYMBOL_SUFFIX_KEY_NAME);
                LibFreeTypePath = GetAppSetting(configuration, LIBFREETYPE_PATH_KEY_NAME);
                LibHarfBuzzPath = GetAppSetting(configuration, LIBHARFBUZZ_PATH_KEY_NAME);
                LibFontConfigPath = GetAppSetting(configuration, LIBFONTCONFIG_PATH_KEY_NAME);
            } catch {
                // empty
            }
        }

        static string GetAppSetting(Configuration configuration, string key) {
            var value = configuration.AppSettings.Settings[key]?.Value;
            // Empty strings become null, so callers need to test only for null, as LoadICU does
            // with ?? for the suffix.
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
