/*
 * A natural-order string comparer that splits both strings into runs of digits and non-digits,
 * comparing digit runs by numeric value and other runs as text, so "a2" sorts before "a10".
 * Compare walks both strings together, taking one chunk from each per step through GetChunkRange,
 * and hands pairs of digit runs to CompareDigitRuns.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    public class AlphanumericComparer : IComparer<string> {
        public static AlphanumericComparer Default = new AlphanumericComparer();
        public int Compare(string x, string y) {
            // Null sorts before any non-null string, and two nulls are equal.
            if (x == null) return y == null ? 0 : -1; if (y == null) return 1;
            var i = 0; var j = 0;
            while (true) {
                // When x runs out first, it is a prefix of y and sorts first.
                if (i == x.Length) return j == y.Length ? 0 : -1;
                if (j == y.Length) return i == x.Length ? 0 : 1;
                var xLength = GetChunkRange(x, i, out var xIsDigit); var yLength = GetChunkRange(y, j, out var yIsDigit);
                if (xIsDigit && yIsDigit) {
                    var numCmp = CompareDigitRuns(x, i, xLength, y, j, yLength);
                    if (numCmp != 0) return numCmp;
                } else {
                    // This branch also runs when only one chunk is digits. The overlapping part is
                    // compared with culture-sensitive rules, and if that part is equal the longer
                    // run is greater. Example: "ab1" against "abc" compares chunks "ab" and "abc",
                    // which are equal over two characters, and 2 < 3 gives -1.
                    var textCmp = string.Compare(x, i, y, j, Math.Min(xLength, yLength));
                    if (textCmp != 0) return textCmp;
                    if (xLength != yLength) return xLength > yLength ? 1 : -1;
                }
                i += xLength; j += yLength;
            }
        }
        private static int CompareDigitRuns(string x, int i, int xLength, string y, int j, int yLength) {
            // Leading zeros are stripped while keeping at least one digit, so a longer remaining
            // run is a larger number. Comparing digit by digit avoids overflow on long runs.
            // Example: "007" against "12" becomes "7" against "12" and gives -1. "01" against "1"
            // gives 0, and the scan goes on.
            while (xLength > 1 && char.GetNumericValue(x[i]) == 0) { i++; xLength--; }
            while (yLength > 1 && char.GetNumericValue(y[j]) == 0) { j++; yLength--; }
            if (xLength != yLength) return xLength > yLength ? 1 : -1;
            for (var k = 0; k < xLength; k++) {
                var a = char.GetNumericValue(x[i + k]); var b = char.GetNumericValue(y[j + k]);
                if (a != b) return a > b ? 1 : -1;
            }
            return 0;
        }
        internal static int GetChunkRange(string input, int startIndex, out bool isDigit) {
            // The caller must pass startIndex < input.Length, so the returned length is at least 1
            // and the loop in Compare always advances.
            isDigit = char.IsDigit(input[startIndex]);
            var end = startIndex + 1;
            for (; end < input.Length; end++) if (char.IsDigit(input[end]) != isDigit) break;
            return end - startIndex;
        }
    }
}
