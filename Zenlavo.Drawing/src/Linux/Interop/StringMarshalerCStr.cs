/*
 * Marshals strings for native char pointers, using UTF-8 off Windows and the current culture's
 * ANSI code page on Windows. ConvertBack reads a zero-terminated native string with
 * PtrToStringAnsi.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Zenlavo.Drawing.Linux.Interop
{
    public class StringMarshalerCStr : StringMarshalerBase
    {
        static StringMarshalerCStr() {
            // This runs before the first instance is created, so before the base constructor reads
            // Encoding. It makes Encoding.GetEncoding able to return ANSI code pages, which .NET
            // Core lacks by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static string ConvertBack(nint str) {
            return Marshal.PtrToStringAnsi(str);
        }

        protected override Encoding Encoding {
            get {
                if(!IsWindows) {
                    return Encoding.UTF8;
                }
                return Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
            }
        }

        public StringMarshalerCStr(string value) : base(value) {
        }
    }
}
