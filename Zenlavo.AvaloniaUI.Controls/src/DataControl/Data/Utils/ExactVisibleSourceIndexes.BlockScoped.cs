/*
 * Maps visible rows to source rows one to one, for views with no filtering or sorting: row i is
 * source item i, and Count follows the source's current size. Because the mapping is computed
 * rather than stored, the insert, remove and item-change hooks have nothing to update.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    public class ExactVisibleSourceIndexes : IVisibleSourceIndexes {
        /// <summary>
        /// When null, Count is zero and enumeration yields nothing.
        /// </summary>
        IList source;
        public ExactVisibleSourceIndexes(IList source) {
            this.source = source;
        }
        public int Count {
            get { return source?.Count ?? 0; }
        }

        public int this[int index] {
            get { return index; }
        }

        public void OnItemAdded(int newIndex) { }
        /// <summary>
        /// Row and source index are identical, so the removed row's index is just the source index
        /// passed in.
        /// </summary>
        public int OnItemRemoved(int oldIndex) { 
            return oldIndex;
        }

        public int IndexOf(int sourceIndex) {
            return sourceIndex;
        }
        public void Insert(int rowIndex, int sourceIndex) {
        }
        public void RemoveAt(int rowIndex) {
        }

        public IEnumerable<int> GetEnumerable() {
            for (int i = 0; i < this.Count; i++) {
                yield return i;
            }
        }
    }
}
