using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyvaRa.Extensions;

/// <summary>
/// Различные расширительные методы для  коллекций
/// </summary>
public static class OtherExtensions
{
    /// <summary>
    /// Сортировка объектов в коллекции
    /// </summary>
    /// <typeparam name="T">Тип объектов в коллекции</typeparam>
    /// <param name="collection">Коллекция</param>
    /// <param name="comparison">Метод сортировки</param>
    public static void Sort<T>(this ObservableCollection<T> collection, System.Comparison<T> comparison)
    {
        // Sorts a copy, so the collection itself changes only through Move and raises move
        // notifications instead of a reset.
        var sortableList = new List<T>(collection);
        sortableList.Sort(comparison);

        for (int i = 0; i < sortableList.Count; i++)
        {
            // Items before position i are already in sorted order.
            int j = i;
            while (!EqualityComparer<T>.Default.Equals(collection[j], sortableList[i]))
                j++;
            collection.Move(j, i);
        }
    } // void Sort<T>
} // OtherExtensions
