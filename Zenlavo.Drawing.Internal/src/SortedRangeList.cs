/*
 * Collects text ranges in any order and enumerates them sorted by start, merging overlapping
 * ranges on the fly so callers see disjoint spans.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.Drawing.Internal {
	public class SortedRangeList : IEnumerable<TextRange>
	{
		readonly List<TextRange> values = new List<TextRange>();
		class RangeComparer : IComparer<TextRange>
		{
			public static RangeComparer Instance { get; } = new RangeComparer();
			#region IComparer implementation
			public int Compare(TextRange x, TextRange y) {
				return x.StartPosition.CompareTo(y.StartPosition);
			}
			#endregion
		}
		/// <summary>
		/// Sorts on every enumeration without changing the stored list, and holds one pending range
		/// that absorbs each following range that overlaps it.
		/// </summary>
		public IEnumerator<TextRange> GetEnumerator() {
			TextRange? rangeItem = null;
			foreach(var item in values.OrderBy(v => v.StartPosition)) {
				if(rangeItem == null) {
					rangeItem = item;
					continue;
				}
				// Merging needs strict overlap: [0,5) and [3,8) become start 0, length 8, while
				// touching ranges [0,5) and [5,8) stay separate.
				if(rangeItem.Value.EndPosition > item.StartPosition) {
					rangeItem = new TextRange(
						rangeItem.Value.StartPosition,
						Math.Max(item.EndPosition, rangeItem.Value.EndPosition) - rangeItem.Value.StartPosition
						);
				}
				else {
					yield return rangeItem.Value;
					rangeItem = item;
				}
			}
			// Emits the last pending range; an empty list yields nothing.
			if(rangeItem != null)
				yield return rangeItem.Value;
		}
		/// <summary>
		/// Duplicates and overlaps are stored as given and only merged during enumeration.
		/// </summary>
		public void AddRange(TextRange range) {
			values.Add(range);
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
