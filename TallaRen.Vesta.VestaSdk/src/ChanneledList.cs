/*
 * Wraps an unbounded channel as a queue: Add and AddRange enqueue items, while ToList and Clear
 * drain whatever is queued at that moment, and ReadAllAsync streams items until Complete ends
 * writing.
 */
using System.Threading.Channels;

namespace TallaRen.Vesta.VestaSdk;

internal sealed class ChanneledList<T>
{
    private readonly Channel<T> channel = Channel.CreateUnbounded<T>();

    public void Add(T item)
    {
        // Once Complete has run, TryWrite returns false and the item is dropped without an error.
        channel.Writer.TryWrite(item);
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            channel.Writer.TryWrite(item);
        }
    }

    public List<T> ToList()
    {
        var result = new List<T>();
        // Stops as soon as the queue is empty and does not wait for more items.
        while (channel.Reader.TryRead(out var item))
        {
            result.Add(item);
        }

        return result;
    }

    public void Clear()
    {
        while (channel.Reader.TryRead(out var item)) {}
    }

    public IAsyncEnumerable<T> ReadAllAsync(CancellationToken cancellationToken)
    {
        return channel.Reader.ReadAllAsync(cancellationToken);
    }

    internal void Complete()
    {
        channel.Writer.TryComplete();
    }
}
