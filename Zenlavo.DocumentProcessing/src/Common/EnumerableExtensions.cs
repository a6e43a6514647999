/*
 * Returns the largest element of a sequence by the default comparer, or a caller-supplied default
 * when the sequence is empty; a null source throws.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.DocumentProcessing.Common {
	public static class EnumerableExtensions {
		public static T MaxOrDefault<T>(this IEnumerable<T> source, T defaultValue = default) {
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			using (var e = source.GetEnumerator()) {
				if (!e.MoveNext())
					return defaultValue;
				var result = e.Current;
				while (e.MoveNext()) {
					// The strict greater-than test keeps the first of several equal maxima.
					if (Comparer<T>.Default.Compare(e.Current, result) > 0)
						result = e.Current;
				}
				return result;
			}
		}
	}
}
