/*
 * Keeps a flat list that maps each visible row to a source index. It shifts the stored indexes
 * when the source gains or loses items, so each row keeps pointing at the same item.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
	public class SimpleVisibleSourceIndexes : IVisibleSourceIndexes {
		List<int> indexes;
		public SimpleVisibleSourceIndexes(IEnumerable<int> source) {
			this.indexes = new List<int>(source);
		}
		public int this[int index] { get { return indexes[index]; } }
		/// <summary>
		/// Each stored index at or after newIndex moves up by one; e.g. [2, 5] with newIndex 3
		/// becomes [2, 6].
		/// </summary>
		public void OnItemAdded(int newIndex) {
			for(int i = 0; i < indexes.Count; i++) {
				int currentVal = indexes[i];
				if(currentVal >= newIndex)
					indexes[i] = currentVal + 1;
			}
		}
		/// <summary>
		/// Returns the row that held oldIndex, or -1 when it was not visible; larger stored indexes
		/// drop by one.
		/// </summary>
		public int OnItemRemoved(int oldIndex) {
			int removedIndex = -1;
			for(int i = 0; i < indexes.Count; i++) {
				int currentVal = indexes[i];
				if(currentVal == oldIndex)
					removedIndex = i;
				else if(currentVal > oldIndex)
					indexes[i] = currentVal - 1;
			}
			if(removedIndex != -1)
				indexes.RemoveAt(removedIndex);
			return removedIndex;
		}
		public int Count { get { return indexes.Count; } }
		public int IndexOf(int sourceIndex) {
			return indexes.IndexOf(sourceIndex);
		}
		public void Insert(int rowIndex, int sourceIndex) {
			indexes.Insert(rowIndex, sourceIndex);
		}
		public void RemoveAt(int rowIndex) {
			indexes.RemoveAt(rowIndex);
		}
	}
}
