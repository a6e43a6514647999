/*
 * Marshals a string as a pinned, zero-terminated UTF-8 buffer on every platform.
 */
using System.Text;

namespace Zenlavo.Drawing.Linux.Interop {
    public class StringMarshalerUtf8 : StringMarshalerBase {
        protected override Encoding Encoding => Encoding.UTF8;
        public StringMarshalerUtf8(string value) : base(value) {
        }
    }
}
