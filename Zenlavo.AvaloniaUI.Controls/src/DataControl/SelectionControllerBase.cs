/*
 * Abstract base for selection controllers that turns pointer and key input into a selection and
 * keeps DataControl.SelectedItems in step with it in both directions. UpdateSelectedItems pushes
 * the controller's changes into SelectedItems. OnSelectedItemsChanged pulls outside edits of
 * SelectedItems back through SetSelected and SelectItems. Both run their bodies through the one
 * shared selectedItemsUpdateLocker with DoLockedActionIfNotLocked. If SelectedItems change
 * notifications come back into OnSelectedItemsChanged while UpdateSelectedItems holds that locker,
 * the echo is skipped instead of being applied a second time.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class SelectionControllerBase : ISelectionController {
        /// <summary>
        /// A single shared Reset instance, so callers need not allocate new Reset arguments each
        /// time.
        /// </summary>
        public static readonly NotifyCollectionChangedEventArgs ResetEvent = new(NotifyCollectionChangedAction.Reset);

        readonly Locker selectedItemsUpdateLocker = new();
        public SelectionControllerBase(DataControlBase dataControl) {
            DataControl = dataControl;
        }
        protected internal DataControlBase DataControl { get; }

        public abstract int Count { get; }
        public abstract void BeginSelection();
        public abstract void ClearSelection();
        public abstract void EndSelection();
        public abstract void CancelSelection();
        public abstract bool IsSelected(int index);
        public abstract void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton = true);
        public abstract void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true);
        public abstract void ProcessKey(int index, Key key, KeyModifiers keyModifiers);
        public abstract void SelectAll();
        public abstract void SetSelected(int index);
        public abstract void OnFocusedItemChanged();
        public abstract void SelectItems(IList items);
        public abstract void SetSelected(object item, bool selected);
        /// <summary>
        /// Add and Remove touch only the given item, and null items are ignored. Refresh and every
        /// other action rebuild SelectedItems from GetSelectedItems. Nothing happens when the data
        /// control reports no SelectedItems collection.
        /// </summary>
        public virtual void UpdateSelectedItems(CollectionChangeAction changeType, object item) {
            if(!DataControl.HasSelectedItems)
                return;
            selectedItemsUpdateLocker.DoLockedActionIfNotLocked(() => {
                switch(changeType) {
                    case CollectionChangeAction.Add:
                        if(item != null)
                            DataControl.SelectedItems.Add(item);
                        break;
                    case CollectionChangeAction.Remove:
                        if(item != null)
                            DataControl.SelectedItems.Remove(item);
                        break;
                    default:
                        var items = GetSelectedItems();
                        // When both sides hold exactly one item, the entry is replaced in place
                        // instead of being cleared and re-added. For example, [A] becomes [B]
                        // through one assignment to index 0. A null single item leaves
                        // SelectedItems unchanged.
                        if(DataControl.SelectedItems.Count == 1 && items.Count() == 1) {
                            var selectItem = items.ElementAt(0);
                            if(selectItem == null)
                                break;
                            DataControl.SelectedItems[0] = selectItem;
                            break;
                        }
                        DataControl.SelectedItems.Clear();
                        foreach(var newItem in items) {
                            if(newItem is not null)
                                DataControl.SelectedItems.Add(newItem);
                        }
                        break;
                }
            });
        }
        public abstract IEnumerable<object> GetSelectedItems();
        /// <summary>
        /// Remove and Replace unselect the old items, and Add and Replace select the new ones.
        /// Reset re-applies the whole SelectedItems list. A Move carries both OldItems and NewItems
        /// but matches none of these cases, so it changes nothing.
        /// </summary>
        public virtual void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e) {
            selectedItemsUpdateLocker.DoLockedActionIfNotLocked(() => {
                if(e.OldItems != null) {
                    if(e.Action is NotifyCollectionChangedAction.Remove or NotifyCollectionChangedAction.Replace) {
                        foreach(var oldItem in e.OldItems)
                            SetSelected(oldItem, false);
                    }
                }
                if(e.NewItems != null) {
                    if(e.Action is NotifyCollectionChangedAction.Add or NotifyCollectionChangedAction.Replace) {
                        foreach(var newItem in e.NewItems)
                            SetSelected(newItem, true);
                    }
                }
                if(e.Action is NotifyCollectionChangedAction.Reset)
                    SelectItems(DataControl.SelectedItems);
            });
        }
        /// <summary>
        /// Nine keys count as navigation. Tab is among them, while Enter and Space are not.
        /// </summary>
        protected bool IsNavigationKey(Key key) {
            return key is Key.Up or Key.Down or Key.Left or Key.Right or Key.PageUp or Key.PageDown or Key.End or Key.Home or Key.Tab;
        }
        /// <summary>
        /// Exchanges the two values in place: with x = 5 and y = 2, afterwards x = 2 and y = 5.
        /// </summary>
        protected void Swap(ref int x, ref int y) {
            int t = x;
            x = y;
            y = t;
        }
    }
}
