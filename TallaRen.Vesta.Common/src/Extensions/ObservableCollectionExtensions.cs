/*
 * Bulk add and remove operations for observable collections. SilentObservableCollection changes
 * its inner Items list directly, so no per-item CollectionChanged events fire. It then raises one
 * notification, plus Count and Item[] property changes, for the whole batch. CheckReentrancy runs
 * first to block changes made from inside a CollectionChanged handler.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace TallaRen.Vesta.Common.Extensions;

public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Adds items one at a time through IList.Add, so an ObservableCollection still raises one
    /// event per item.
    /// </summary>
    public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
    {
        foreach (var item in items)
            list.Add(item);
    }
}

public sealed class SilentObservableCollection<T> : ObservableCollection<T>
{
    public SilentObservableCollection()
    {
    }

    public SilentObservableCollection(IEnumerable<T> collection) : base(collection)
    {
    }

    public void RemoveRange(IEnumerable<T> enumerable)
    {
        CheckReentrancy();
        foreach (var item in enumerable)
        {
            Items.Remove(item);
        }
        // A Reset is raised because the removed items need not be contiguous, and a single Remove
        // event with one index could not describe them.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
    }

    public void AddRange(IEnumerable<T> enumerable)
    {
        CheckReentrancy();

        var startIndex = Count;

        // The input is copied first, so the event's item list and startIndex describe exactly what
        // was appended.
        var added = new List<T>(enumerable);
        foreach (var item in added)
            Items.Add(item);

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
            added, startIndex));
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
    }

    public void FIFO(IEnumerable<T> enumerable, int length)
    {
        CheckReentrancy();
        foreach (var item in enumerable)
        {
            Items.Add(item);
        }

        // Trims from the front, dropping the oldest items until at most length remain. For
        // example, 8 items with length 5 removes the first 3.
        while (Count > length)
        {
            this.Take(Count - length).ToList().ForEach(item =>
            {
                Items.Remove(item);
            });
        }

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
    }
}
