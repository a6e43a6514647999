/*
 * Sequence helpers that run an action on each item (plainly, awaited one at a time with
 * cancellation, or with a running index) and find the first index matching a predicate.
 */
namespace Zenlavo.Commnon.Utils;

public static class EnumerableExtensions {
	public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action) {
		foreach(var item in collection)
			action(item);
	}
	public static async Task ForEachAsync<T>(this IEnumerable<T> collection, Func<T, Task> action, CancellationToken cancellation) {
		foreach(var item in collection) {
			// Checked before each item, so cancellation stops the loop between items but does not
			// interrupt an action already awaited.
			cancellation.ThrowIfCancellationRequested();
			await action(item);
		}
	}
	/// <summary>
	/// Returns the zero-based position of the first match, or -1 for an empty sequence or no match.
	/// </summary>
	public static int IndexOf<T>(this IEnumerable<T> values, Func<T, bool> predicate) {
		int index = 0;
		foreach(var item in values) {
			if(predicate(item))
				return index;
			index++;
		}
		return -1;
	}
	public static void ForEach<T>(this IEnumerable<T> source, System.Action<int, T> action) {
		// A null source is a no-op here, while the first ForEach overload would throw when its
		// foreach runs.
		if(source == null)
			return;
		int index = 0;
		foreach(var item in source) {
			action(index++, item);
		}
	}
}
