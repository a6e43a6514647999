/*
 * Keeps four read-only side lists (left, right, top, bottom) of the auto-hide groups in this
 * collection, each holding the groups whose Dock matches that side. The lists stay empty until
 * OnInitialize runs. After that, every change to the collection rebuilds all four from scratch.
 * Each group in a side list has OnDockChanged subscribed, so a Dock change moves just that group
 * between lists without a full rebuild. BaseGroupCollection sets IsRootGroup when a group is
 * attached and clears it when the group is detached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class AutoHideGroupCollection : BaseGroupCollection<AutoHideGroup> {
        bool isInitialized;
        /// <summary>
        /// These are the mutable backing lists. Callers see them only through the
        /// ReadOnlyObservableCollection wrappers built in the constructor, which reflect later
        /// changes.
        /// </summary>
        readonly LockableObservableCollection<AutoHideGroup> leftGroups = new LockableObservableCollection<AutoHideGroup>();
        readonly LockableObservableCollection<AutoHideGroup> rightGroups = new LockableObservableCollection<AutoHideGroup>();
        readonly LockableObservableCollection<AutoHideGroup> topGroups = new LockableObservableCollection<AutoHideGroup>();
        readonly LockableObservableCollection<AutoHideGroup> bottomGroups = new LockableObservableCollection<AutoHideGroup>();
        public AutoHideGroupCollection(DockManager dockManager) : base(dockManager) {
            LeftGroups = new ReadOnlyObservableCollection<AutoHideGroup>(leftGroups);
            RightGroups = new ReadOnlyObservableCollection<AutoHideGroup>(rightGroups);
            TopGroups = new ReadOnlyObservableCollection<AutoHideGroup>(topGroups);
            BottomGroups = new ReadOnlyObservableCollection<AutoHideGroup>(bottomGroups);
        }

        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IEnumerable<AutoHideGroup> LeftGroups { get; }
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IEnumerable<AutoHideGroup> RightGroups { get; }
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IEnumerable<AutoHideGroup> TopGroups { get; }
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IEnumerable<AutoHideGroup> BottomGroups { get; }

        /// <summary>
        /// The flag is set before the first rebuild so that later collection changes keep the side
        /// lists in sync.
        /// </summary>
        internal void OnInitialize() {
            isInitialized = true;
            UpdateInternalGroups();
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            base.OnCollectionChanged(e);
            // Changes made before initialization are ignored, and the side lists stay empty until
            // OnInitialize.
            if (isInitialized)
                UpdateInternalGroups();
        }

        /// <summary>
        /// For each side, this unsubscribes the current members, clears the list, refills it from
        /// this collection filtered by Dock, and subscribes again. Unsubscribing before Clear stops
        /// removed groups from keeping a handler. It also stops repeated rebuilds from stacking
        /// duplicate subscriptions.
        /// </summary>
        void UpdateInternalGroups() {
            List<(Dock dock, LockableObservableCollection<AutoHideGroup>)> list = new List<(Dock dock, LockableObservableCollection<AutoHideGroup>)>(){
                (Dock.Bottom, bottomGroups),
                (Dock.Left, leftGroups),
                (Dock.Right, rightGroups),
                (Dock.Top, topGroups),
            };
            // All four lists are begun before any edit. The finally block ends each of them even
            // if a rebuild throws.
            list.ForEach(x => x.Item2.BeginUpdate());
            try {
                foreach (var item in list) {
                    var dock = item.dock;
                    var coll = item.Item2;
                    foreach (var c in coll) {
                        c.DockChanged -= OnDockChanged;
                    }
                    coll.Clear();
                    coll.AddRange(this.Where(x => x.Dock == dock));
                    foreach (var c in coll) {
                        c.DockChanged += OnDockChanged;
                    }
                }
            } finally {
                list.ForEach(x => x.Item2.EndUpdate());
            }
        }

        /// <summary>
        /// Moves the group using the old and new property values. For example, Left to Top removes
        /// it from leftGroups and appends it to the end of topGroups. A value outside the four
        /// sides makes GetInternalGroup throw before anything is removed.
        /// </summary>
        void OnDockChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            var group = (AutoHideGroup)sender;
            var prevDock = (Dock)e.OldValue;
            var newDock = (Dock)e.NewValue;
            var prevGroups = GetInternalGroup(prevDock);
            var newGroups = GetInternalGroup(newDock);
            prevGroups.Remove(group);
            newGroups.Add(group);
        }

        LockableObservableCollection<AutoHideGroup> GetInternalGroup(Dock dock) {
            switch (dock) {
                case Dock.Bottom: return bottomGroups;
                case Dock.Left: return leftGroups;
                case Dock.Right: return rightGroups;
                case Dock.Top: return topGroups;
                default: throw new NotSupportedException();
            }
        }
    }
    public abstract class BaseGroupCollection<T> : BaseItemCollection<T> where T : DockGroup {
        protected BaseGroupCollection(DockManager dockManager) : base(dockManager) {
        }

        /// <summary>
        /// The base attach runs first, then the group is flagged as a root group. Detach mirrors
        /// this by clearing the flag.
        /// </summary>
        private protected override void OnAttachItem(T item) {
            base.OnAttachItem(item);
            item.IsRootGroup = true;
        }
        private protected override void OnDetachItem(T item) {
            base.OnDetachItem(item);
            item.IsRootGroup = false;
        }
    }
}
