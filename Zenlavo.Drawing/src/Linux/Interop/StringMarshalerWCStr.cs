/*
 * Marshals strings as wide C strings: UTF-16 on Windows and UTF-32 elsewhere. ConvertBack reads
 * them back using the same platform split.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Zenlavo.Drawing.Linux.Interop {
    public class StringMarshalerWCStr : StringMarshalerBase {
        /// <summary>
        /// Counts 4-byte units up to the first zero unit and decodes only those. For example, three
        /// code points then a zero unit give length 3, so 12 bytes are decoded and the terminator
        /// is excluded.
        /// </summary>
        static unsafe string ConvertUTF32String(nint str) {
            var length = 0;
            var charPtr = (uint*)str;
            while(*charPtr != '\0') {
                length++;
                charPtr++;
            }
            return Encoding.UTF32.GetString((byte*)str, length * 4);
        }

        public static string ConvertBack(nint str) {
            if(IsWindows) {
                return Marshal.PtrToStringUni(str);
            }
            return ConvertUTF32String(str);
        }

        protected override Encoding Encoding {
            get {
                if(!IsWindows) {
                    return Encoding.UTF32;
                }
                return Encoding.Unicode;
            }
        }
        public StringMarshalerWCStr(string value) : base(value) {
        }
    }
}
