using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    /// <summary>
    /// Splits strings into runs of digits and non-digits. Digit runs compare by numeric value, so
    /// "item2" sorts before "item10".
    /// </summary>
    public class AlphanumericComparer : IComparer<string> {
        public static AlphanumericComparer Default = new AlphanumericComparer();
        public int Compare(string x, string y) {
            // Null sorts before any non-null string, and two nulls are equal.
            if (x == null) return y == null ? 0 : -1; if (y == null) return 1;
            var i = 0; var j = 0;
            while (true) {
                if (i == x.Length) return j == y.Length ? 0 : -1;
                if (j == y.Length) return i == x.Length ? 0 : 1;
                var c = GetChunkRange(x, i, out var c1); var d = GetChunkRange(y, j, out var c2);
                if (c1 && c2) {
                    var numCmp = CompareDigitRuns(x, i, c, y, j, d);
                    // Runs with equal values but different leading zeros, such as "01" and "1",
                    // count as equal here and comparison moves on.
                    if (numCmp != 0) return numCmp;
                } else {
                    // Other chunks compare culture-sensitively over the shorter length. If that
                    // prefix is equal, the longer chunk sorts later.
                    var num = string.Compare(x, i, y, j, Math.Min(c, d));
                    if (num != 0) return num;
                    if (c != d) return c > d ? 1 : -1;
                }
                i += c; j += d;
            }
        }
        private static int CompareDigitRuns(string x, int i, int c, string y, int j, int d) {
            while (c > 1 && char.GetNumericValue(x[i]) == 0) { i++; c--; }
            while (d > 1 && char.GetNumericValue(y[j]) == 0) { j++; d--; }
            if (c != d) return c > d ? 1 : -1;
            for (var k = 0; k < c; k++) {
                var a = char.GetNumericValue(x[i + k]); var b = char.GetNumericValue(y[j + k]);
                if (a != b) return a > b ? 1 : -1;
            }
            return 0;
        }
        /// <summary>
        /// Returns the length of the run starting at startIndex, always at least 1. startIndex must
        /// lie inside the string.
        /// </summary>
        internal static int GetChunkRange(string input, int startIndex, out bool isDigit) {
            isDigit = char.IsDigit(input[startIndex]);
            var k2 = startIndex + 1;
            for (; k2 < input.Length; k2++) if (char.IsDigit(input[k2]) != isDigit) break;
            return k2 - startIndex;
        }
    }
}
