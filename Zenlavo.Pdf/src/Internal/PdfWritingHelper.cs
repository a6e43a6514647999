/*
 * Formats numbers, arrays, text rendering modes and 16-bit value strings as PDF content text. Each
 * number, array and mode operator is followed by a trailing space, so successive calls run
 * together as separate tokens.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenlavo.Pdf.Internal {
	public static class PdfWritingHelper {
		static string ConvertFloat(float value) {
			// Both 0 and -0 compare equal here, so neither is written with a sign. Other values
			// use the invariant culture, and the format string has no exponent part, so 2.5f gives
			// "2.5".
			if(value == 0.0f)
				return "0";
			return value.ToString("0.############################################", CultureInfo.InvariantCulture);
		}
		public static void AppendArray(this StringBuilder builder, IEnumerable<float> values) {
			builder.Append("[");
			builder.Append(string.Join(' ', values.Select(x => ConvertFloat(x))));
			builder.Append("] ");
		}
		public static void AppendInt(this StringBuilder builder, int value) {
			builder.Append(value.ToString());
			builder.Append(' ');
		}
		public static void AppendFloat(this StringBuilder builder, float value) {
			builder.Append(ConvertFloat(value));
			builder.Append(' ');
		}
		public static void AppendSetTextRenderingMode(this StringBuilder builder, PdfTextRenderingMode mode) {
			// Writes the enum's numeric value, so Stroke becomes "1 Tr ".
			builder.Append($"{(int)mode} Tr ");
		}
		public static string FormatStringLiteral(IEnumerable<ushort> indices) {
			var builder = new StringBuilder();
			builder.Append("<");
			foreach(var index in indices) {
				// Each value becomes four hex digits, high byte first, so 1 and 300 give
				// <0001012C>, and an empty sequence gives <>.
				builder.AppendFormat("{0:X2}{1:X2}", index >> 8, index & 0xFF);
			}
			builder.Append(">");
			return builder.ToString();
		}
	}
}
