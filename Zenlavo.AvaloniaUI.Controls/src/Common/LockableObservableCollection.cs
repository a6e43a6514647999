/*
 * An ObservableCollection whose CollectionChanged notifications can be held back during batches of
 * edits. BeginUpdate and EndUpdate nest through a counter, and every change notification is
 * dropped while it is above zero. The EndUpdate that brings the counter back to zero raises a
 * single Reset instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
    public class LockableObservableCollection<T>: ObservableCollection<T>, ILockable
    {
        #region Lockable
        int lockCount;
        public bool IsLockUpdate { get { return lockCount != 0; } }
        #endregion

        public LockableObservableCollection() : base()
        {
        }

        public LockableObservableCollection(IEnumerable<T> collection) : base(collection)
        {

        }
        public virtual void BeginUpdate()
        {
            ++lockCount;
        }
        /// <summary>
        /// Leaves a batch without announcing it, so listeners hear nothing about edits made inside
        /// it.
        /// </summary>
        protected internal void CancelUpdate()
        {
            --lockCount;
        }
        public virtual void EndUpdate()
        {
            CancelUpdate();
            if (!IsLockUpdate)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsLockUpdate)
                return;

            base.OnCollectionChanged(e);
        }

        public void ClearAndAddRange(IEnumerable<T> items) {
            BeginUpdate();
            // Clearing and adding inside one batch yields one Reset rather than a Reset plus one
            // Add per item.
            Clear();
            foreach (var item in items)
                Add(item);
            EndUpdate();
        }
    }
}
