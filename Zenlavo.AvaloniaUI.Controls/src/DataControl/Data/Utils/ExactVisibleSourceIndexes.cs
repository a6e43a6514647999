/*
 * Implements IVisibleSourceIndexes for the case where every source item is visible in source
 * order. Row indexes and source indexes are therefore identical, and nothing is stored but the
 * list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;

public class ExactVisibleSourceIndexes : IVisibleSourceIndexes {
    private IList source;
    public ExactVisibleSourceIndexes(IList source) {
        this.source = source;
    }
    /// <summary>
    /// A null source counts as empty.
    /// </summary>
    public int Count => source?.Count ?? 0;
    public int this[int index] => index;
    /// <summary>
    /// Add and remove notifications need no bookkeeping, because indexes are computed rather than
    /// stored.
    /// </summary>
    public void OnItemAdded(int newIndex) {
        return;
    }
    public int OnItemRemoved(int oldIndex) {
        return oldIndex;
    }
    public int IndexOf(int sourceIndex) {
        return sourceIndex;
    }
    public void Insert(int rowIndex, int sourceIndex) {
        return;
    }
    public void RemoveAt(int rowIndex) {
        return;
    }
    public IEnumerable<int> GetEnumerable() {
        for (var i = 0; i < Count; i++) {
            yield return i;
        }
    }
}
