/*
 * Turns an edit value into display text using an optional format string. A failed format falls
 * back to the value's plain ToString, or an empty string for null.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using System;
	using System.Globalization;
	using System.Linq;

	static class DisplayTextHelper {
		public static string GetText(object editValue, string displayFormatString) {
			string formatString = GetDisplayFormat(displayFormatString);
			try {
				if (string.IsNullOrEmpty(formatString)) {
					return GetDisplayTextSimple(editValue);
				}
				// Any exception thrown while formatting, such as a FormatException, is caught
				// below and falls back to plain text.
				return TryFormatDisplayTextInternal(formatString, editValue);
			} catch {
				return GetDisplayTextSimple(editValue);
			}
		}

		static string TryFormatDisplayTextInternal(string formatString, object editValue) {
			if (editValue is decimal) {
				// The standard D format applies only to integral types and throws for decimal, so
				// a decimal is shown with ToString instead.
				if (formatString == "{0:d}" || formatString == "{0:D}") {
					return editValue.ToString();
				}
			}
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, formatString, editValue);
		}

		public static string GetDisplayFormat(string displayFormat) {
			if (string.IsNullOrEmpty(displayFormat))
				return string.Empty;
			string format = displayFormat;
			// A format that already holds a placeholder is used as it is. A bare specifier is
			// wrapped, so "N2" becomes "{0:N2}".
			if (format.Contains("{"))
				return format;
			return string.Format("{{0:{0}}}", format);
		}

		private static string GetDisplayTextSimple(object editValue) {
			if (editValue == null)
				return string.Empty;
			return editValue.ToString();
		}
	}
}
