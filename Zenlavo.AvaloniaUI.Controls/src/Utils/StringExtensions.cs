/*
 * Splits a compact identifier into space-separated words, e.g. "myXMLFile" becomes "my XMLFile"
 * and then "my XML File".
 */
using System.Text.RegularExpressions;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
    public static class StringExtensions {
		static Regex expr1 = new Regex(@"(\p{Ll})(\p{Lu})", RegexOptions.Compiled);
		static Regex expr2 = new Regex(@"(\p{Lu}{2})(\p{Lu}\p{Ll}{2})", RegexOptions.Compiled);
		public static string ToPascalCase(this string str) {
			return expr2.Replace(expr1.Replace(str, @"$1 $2"), @"$1 $2");
		}
	}
}
