/*
 * Helpers that split a list into a fixed number of chunks and run an action over each element,
 * optionally passing its index.
 */
namespace TallaRen.Vesta.Common.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// Always produces count chunks of at most chunkSize items. When there are more items than
    /// chunks, each chunk is shortened so every later chunk keeps at least one item: 5 items,
    /// chunkSize 4 and count 3 give sizes 3, 1, 1. Items beyond count times chunkSize are dropped.
    /// Otherwise chunks fill in order and the rest are empty: 2 items, chunkSize 1 and count 3 give
    /// [a], [b], [].
    /// </summary>
    public static List<List<object>> Partition(this List<object> values, int chunkSize, int count)
    {
        var vessels = new List<List<object>>();
        if (values.Count > count)
        {
            foreach (var v in Enumerable.Range(1, count))
            {
                var vessel = values.Take(chunkSize).ToList();
                while (values.Skip(vessel.Count).Count() < count - v)
                    vessel.Remove(vessel.Last());

                vessels.Add(vessel);
                values = values.Skip(vessel.Count).ToList();
            }
        }
        else
        {
            foreach (var vessel in Enumerable.Range(1, count).Select(_ => values.Take(chunkSize).ToList()))
            {
                vessels.Add(vessel);
                values = values.Skip(vessel.Count).ToList();
            }
        }

        return vessels;
    }

    public static void ForEachM<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var element in source) action(element);
    }

    /// <summary>
    /// Returns the number of elements visited.
    /// </summary>
    internal static int ForEachM<T>(this IEnumerable<T> list, Action<T, int> action)
    {
        ArgumentNullException.ThrowIfNull(action);

        var index = 0;
        foreach (var item in list)
            action(item, index++);

        return index;
    }
}
