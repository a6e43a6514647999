/*
 * Provides keyboard and pointer navigation over the items of an INavigatable owner, and can hand
 * navigation down to the popups its items open. A key press enters through OnKeyDown, which passes
 * on only arrow, Enter, Escape and Tab keys that the active item does not claim. OnKeyDownCore
 * then either opens a child popup or dispatches to the Enter, Escape or Tab handlers. Selection
 * state is shared with the owner's SelectionManager: SelectedItem writes both the local ActiveItem
 * and the manager, and the manager's ActiveNavigatable records which navigation is current. A
 * pointer hover sets PointerHighlightItem, which outranks ActiveItem when choosing the item that
 * Enter or editing acts on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public abstract class NavigationBase
    {
        /// <summary>
        /// The keys that IsNavigationKey accepts; subclasses can override that test instead of
        /// changing this set.
        /// </summary>
        Key[] navigationKeys;
        NavigationBase parentNavigation;
        /// <summary>
        /// Reentrancy flag for DeactivateNavigation: a nested call made while deactivation is
        /// running returns at once instead of repeating the work.
        /// </summary>
        bool inDeactivateNavigation;
        /// <summary>
        /// Backing field for PointerHighlightItem, so the setter can compare values and pass the
        /// previous one to OnPointerHighlightItemChanged.
        /// </summary>
        INavigationItem pointerHighlightItem;

        protected internal abstract bool AllowProcessKeyAfterCloseChildNavigation { get; }
        protected abstract bool IsActivateChildNavigationKey(KeyEventArgs e);
        protected internal virtual void OnOwnerDeactivated() { }

        protected NavigationBase(INavigatable owner)
        {
            Owner = owner;
            navigationKeys = new[] { Key.Left, Key.Right, Key.Up, Key.Down, Key.Enter, Key.Escape, Key.Tab };
        }
        public INavigatable Owner { get; private set; }
        public void OnKeyDown(KeyEventArgs e)
        {
            if (CanProcessNavigationKey(e))
                OnKeyDownCore(e);
        }
        public virtual void OnKeyDownCore(KeyEventArgs e)
        {
            // The active item is captured before the child popup opens, so Enter is forwarded to
            // the item that was active when the key arrived.
            if (IsActivateChildNavigationKey(e))
            {
                var activeItem = ActiveItem;
                ActivateChildNavigation(true);
                if (e.Key == Key.Enter && activeItem != null)
                    activeItem.OnKeyboardEnterKeyClick();
                // The key is marked handled even when ActivateChildNavigation returns false, for
                // example when the item owns no popup.
                e.Handled = true;
                return;
            }
            // These are separate checks, but e.Key holds one value, so at most one handler runs.
            if (e.Key == Key.Enter)
                OnEnter(e);
            if (e.Key == Key.Escape)
                OnEscape(e);
            if (e.Key == Key.Tab)
                OnTab(e);
        }
        protected virtual bool CanProcessNavigationKey(KeyEventArgs e)
        {
            // An active item that can process the key itself, such as an editor, takes the key,
            // and navigation ignores it.
            if (ActiveItem != null && ActiveItem.CanProcessKey(e))
                return false;
            return IsNavigationKey(e);
        }
        protected internal virtual bool IsNavigationKey(KeyEventArgs e)
        {
            return navigationKeys.Contains(e.Key);
        }
        protected virtual bool AllowNavigateThroughNavigatable { get { return false; } }
        /// <summary>
        /// Ctrl+Tab moves between navigatables only when a subclass turns on
        /// AllowNavigateThroughNavigatable, and that path sets Handled itself. Otherwise Tab moves
        /// forward and Shift+Tab moves backward among the items.
        /// </summary>
        protected virtual void OnTab(KeyEventArgs e)
        {
            if (AllowNavigateThroughNavigatable && e.KeyModifiers.HasFlag(KeyModifiers.Control))
                NavigateThroughNavigatableObjects(e);
            else
            {
                NavigateHorizontal(!e.KeyModifiers.HasFlag(KeyModifiers.Shift));
                e.Handled = true;
            }
        }
        /// <summary>
        /// Moves activation to the neighbouring navigatable in the manager's ordered list. For
        /// example, with three entries and Owner at index 2, Tab gives index 3, which becomes 0
        /// under Cycle. Shift+Tab then selects the target's last item, and plain Tab selects its
        /// first.
        /// </summary>
        protected virtual void NavigateThroughNavigatableObjects(KeyEventArgs e)
        {
            if (SelectionManager == null)
                return;
            var list = SelectionManager.GetOrderedNavigatableList(Owner);
            var index = list.IndexOf(Owner);
            if (index == -1)
                return;
            var containerKeyboardMode = Owner.ContainerKeyboardNavigationMode;
            index += e.KeyModifiers.HasFlag(KeyModifiers.Shift) ? -1 : 1;
            // Stepping past either end wraps only when the container mode is Cycle. Otherwise
            // navigation ends without restoring focus, and the key is left unhandled for normal
            // focus traversal.
            if (index < 0)
            {
                if (containerKeyboardMode != KeyboardNavigationMode.Cycle)
                {
                    DeactivateNavigation(false);
                    return;
                }
                index = list.Count - 1;
            }
            else if (index >= list.Count)
            {
                if (containerKeyboardMode != KeyboardNavigationMode.Cycle)
                {
                    DeactivateNavigation(false);
                    return;
                }
                index = 0;
            }
            var next = list[index];
            SelectionManager.FocusNavigatable = true;
            SelectionManager.ActiveNavigatable = next;
            if (e.KeyModifiers.HasFlag(KeyModifiers.Shift))
                next.Navigation.SelectLast();
            else
                next.Navigation.SelectFirst();
            e.Handled = true;
        }
        /// <summary>
        /// Enter on an item that is not editing acts as a keyboard click. On an editing item it
        /// commits the value, and only a successful AcceptValue restores focus and handles the key,
        /// so a rejected value leaves the key unhandled.
        /// </summary>
        protected virtual void OnEnter(KeyEventArgs e)
        {
            var item = GetActiveItem();
            if (item == null)
                return;
            if (!item.IsEditing)
            {
                item.OnKeyboardClick();
                e.Handled = true;
                return;
            }
            if (item.AcceptValue())
            {
                RestoreFocus(item);
                e.Handled = true;
            }
        }
        /// <summary>
        /// The default ignores the item and asks the manager to restore focus; overrides receive
        /// the item.
        /// </summary>
        protected virtual void RestoreFocus(INavigationItem item)
        {
            SelectionManager?.RestoreFocus();
        }
        protected virtual void OnEscape(KeyEventArgs e) { }
        protected internal NavigationBase ParentNavigation
        {
            get { return parentNavigation; }
            set
            {
                // Self-assignment is ignored, so a navigation can never be its own parent.
                if (value == this)
                    return;
                parentNavigation = value;
            }
        }
        /// <summary>
        /// The item that keyboard operations act on. It is set through SelectedItem, SelectItemCore
        /// and CheckActivateNavigation, and cleared by ClearCore.
        /// </summary>
        protected internal INavigationItem ActiveItem { get; set; }
        /// <summary>
        /// When true, each selection move opens the selected item's popup, and hovering an item
        /// selects it. Activation resets it to DefaultAutoOpenMenuItems and deactivation sets it to
        /// false.
        /// </summary>
        protected internal bool AutoOpenMenuItems { get; set; }
        protected internal virtual bool DefaultAutoOpenMenuItems => false;

        /// <summary>
        /// Moves the selection by delta among visible, enabled items and wraps at the ends. With no
        /// active item, a positive delta selects the first item and any other delta selects the
        /// last. An active item missing from Owner (IndexOf gives -1) falls back to the first.
        /// Example: four items, active at 3, delta 1 lands on index 0 if that item qualifies.
        /// </summary>
        public virtual void NavigateHorizontal(int delta)
        {
            if (Owner == null)
                return;
            var activeItem = GetActiveItem();
            CheckActivateFocusable();
            // If the manager has no selection but an item is active, for example a hovered one,
            // that item is registered with the manager before the move.
            if (SelectedItem == null && activeItem != null)
                SelectionManager?.SelectItemCore(activeItem);
            if (activeItem == null)
            {
                if (delta > 0)
                    SelectFirst();
                else
                    SelectLast();
                CheckOpenAutoMenuItem();
                return;
            }
            var selectedIndex = Owner.IndexOf(activeItem);
            if (selectedIndex == -1)
            {
                SelectFirst();
                CheckOpenAutoMenuItem();
                return;
            }
            SelectedItem = GetNextNavigatableItem(selectedIndex, delta);
            // Hover is cleared, so GetActiveItem returns the keyboard selection and not the item
            // under the pointer.
            PointerHighlightItem = null;
            CheckOpenAutoMenuItem();
        }
        protected virtual void CheckActivateFocusable()
        {
            if (SelectionManager != null && !SelectionManager.FocusNavigatable)
            {
                SelectionManager.FocusNavigatable = true;
                SetItemsFocusable(true);
            }
        }
        /// <summary>
        /// Takes up to ItemCount steps from selectedIndex, jumping to the opposite end past either
        /// edge, and returns the first visible, enabled item. It returns null if none qualifies or
        /// ItemCount is 0. A start of -1 or ItemCount makes the first step land on index 0 or the
        /// last index. A full cycle can return the starting item itself.
        /// </summary>
        private INavigationItem GetNextNavigatableItem(int selectedIndex, int delta)
        {
            var itemCount = Owner.ItemCount;
            for (var i = 0; i < itemCount; i++)
            {
                selectedIndex += delta;
                if (selectedIndex < 0)
                    selectedIndex = itemCount - 1;
                else if (selectedIndex >= itemCount)
                    selectedIndex = 0;
                var item = Owner.GetItem(selectedIndex);
                if (item != null && item.IsVisible && item.IsEnabled)
                    return item;
            }
            return null;
        }
        /// <summary>
        /// Precedence is the hovered item, then ActiveItem, then the first item in the owner that
        /// is editing.
        /// </summary>
        protected internal virtual INavigationItem GetActiveItem()
        {
            if (PointerHighlightItem != null)
                return PointerHighlightItem;
            if (ActiveItem != null)
                return ActiveItem;
            return GetEditingItem();
        }
        protected virtual INavigationItem GetEditingItem()
        {
            for (var i = 0; i < Owner.ItemCount; i++)
            {
                var item = Owner.GetItem(i);
                if (item != null && item.IsEditing)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// In auto-open mode, opens the selected item's popup and selects its first child.
        /// </summary>
        protected internal void CheckOpenAutoMenuItem()
        {
            if (!AutoOpenMenuItems)
                return;
            ActivateChildNavigation(true);
        }



        public virtual void NavigateHorizontal(bool forward)
        {
            NavigateHorizontal(forward ? 1 : -1);
        }

        /// <summary>
        /// The getter reads the manager and returns null without one. The setter also updates
        /// ActiveItem and always raises OnSelectedItemChanged, even without a manager or when the
        /// value is unchanged.
        /// </summary>
        protected INavigationItem SelectedItem
        {
            get { return SelectionManager?.SelectedItem; }
            set
            {
                ActiveItem = value;
                if (SelectionManager != null)
                    SelectionManager.SelectedItem = value;
                OnSelectedItemChanged();
            }
        }
        protected virtual void OnSelectedItemChanged()
        {
        }
        /// <summary>
        /// Sets IsSelected on the item itself rather than assigning SelectedItem; does nothing when
        /// no item is visible and enabled.
        /// </summary>
        public virtual void SelectFirst()
        {
            var item = GetNextNavigatableItem(-1, 1);
            if (item != null)
            {
                item.IsSelected = true;
                PointerHighlightItem = null;
            }
        }
        public void SelectLast()
        {
            // Starts just past the end with delta -1, so the first step reaches the last index.
            var item = GetNextNavigatableItem(Owner.ItemCount, -1);
            if (item != null)
            {
                item.IsSelected = true;
                PointerHighlightItem = null;
            }
        }
        /// <summary>
        /// Both managers are read through Owner on every access.
        /// </summary>
        protected internal SelectionManager SelectionManager { get { return Owner.SelectionManager; } }
        protected internal KeyTipManager KeyTipManager { get { return Owner.KeyTipManager; } }
        public void Select(INavigationItem toolbarItem)
        {
            SelectedItem = toolbarItem;
        }
        protected internal virtual bool ActivateChildNavigation(bool selectChildItem)
        {
            return ActivateChildNavigation(SelectedItem, selectChildItem);
        }

        protected internal IList<INavigationItem> KeyTipItems { get; protected set; }
        /// <summary>
        /// Returns false when the item is not an IPopupOwner, when its open popup's navigation is
        /// this one, or when the popup fails to open. On success, the child navigation is linked
        /// back through ParentNavigation and gets this manager's focusable state. It can select its
        /// first item, and its owner becomes the active navigatable.
        /// </summary>
        protected internal virtual bool ActivateChildNavigation(INavigationItem item, bool selectChildItem)
        {
            var owner = item as IPopupOwner;
            if (owner == null)
                return false;
            if (owner.Popup != null && owner.Popup.IsPopupOpen && owner.Popup.Navigation == this)
                return false;
            if (!owner.IsPopupOpen)
                owner.OpenPopup();
            if (!owner.IsPopupOpen)
                return false;

            AutoOpenMenuItems = DefaultAutoOpenMenuItems;
            if (owner.Popup != null)
            {
                owner.Popup.Navigation.ParentNavigation = this;
                if (SelectionManager.FocusNavigatable)
                    owner.Popup.Navigation.SetItemsFocusable(true);
                if (selectChildItem)
                    owner.Popup.Navigation.SelectFirst();
                SelectionManager.ActiveNavigatable = owner.Popup.Navigation.Owner;
            }
            return true;
        }
        /// <summary>
        /// Collects every non-null item in owner order; CheckActivateNavigation stores the result
        /// in KeyTipItems.
        /// </summary>
        protected virtual IList<INavigationItem> GetKeyTipItems()
        {
            var result = new List<INavigationItem>();
            for (var i = 0; i < Owner.ItemCount; i++)
            {
                var tipItem = Owner.GetItem(i);
                if (tipItem != null)
                    result.Add(tipItem);
            }
            return result;
        }
        protected internal void ClearCore()
        {
            ActiveItem = null;
        }
        protected virtual void DeactivateNavigationCore(bool restoreFocus)
        {
            // Cancelling must come before ClearCore, because CancelEditValue finds the editing
            // item through GetActiveItem, which reads ActiveItem.
            CancelEditValue();
            ClearCore();
            AutoOpenMenuItems = false;
            SelectionManager?.DeactivateNavigation(restoreFocus);
        }
        public void DeactivateNavigation(bool restoreFocus = true)
        {
            if (inDeactivateNavigation)
                return;
            // The flag is reset in finally, so an exception does not block later deactivation.
            inDeactivateNavigation = true;
            try
            {
                DeactivateNavigationCore(restoreFocus);
            }
            finally { inDeactivateNavigation = false; }
        }
        /// <summary>
        /// Returns false when there is no active item or it is not editing; otherwise returns the
        /// result of AcceptValue.
        /// </summary>
        protected internal virtual bool AcceptEditValue()
        {
            var editingItem = GetActiveItem();
            if (editingItem == null || !editingItem.IsEditing)
                return false;
            return editingItem.AcceptValue();
        }
        protected virtual void CancelEditValue()
        {
            var editingItem = GetActiveItem();
            if (editingItem == null || !editingItem.IsEditing)
                return;
            editingItem.CancelValue();
        }
        /// <summary>
        /// Makes the items focusable, then reassigns ActiveItem through SelectedItem so the manager
        /// matches local state again.
        /// </summary>
        protected internal virtual void RestoreSelection()
        {
            SetItemsFocusable(true);
            SelectedItem = ActiveItem;
        }

        protected internal virtual void OnUnpressItem(INavigationItem item)
        {
            if (SelectionManager != null)
                SelectionManager.PressedItem = null;
        }
        /// <summary>
        /// The focused element is remembered only when the manager's focused list is empty.
        /// Keyboard focus mode is turned on only for a main menu, and only there does the pressed
        /// item become the selected item.
        /// </summary>
        protected internal virtual void OnPressItem(INavigationItem item)
        {
            if (SelectionManager != null)
            {
                if (SelectionManager.FocusedElements.Count == 0)
                    SelectionManager.RememberLastFocusedItem();
                var mainMenu = item.Navigatable.IsMainMenu;
                SelectionManager.FocusNavigatable = mainMenu;
                SelectionManager.ActiveNavigatable = item.Navigatable;
                SelectionManager.PressedItem = item;
                if (mainMenu)
                    SelectionManager.SelectedItem = item;
            }
        }
        protected internal void SelectItemCore(INavigationItem item)
        {
            ActiveItem = item;
        }
        /// <summary>
        /// Does nothing when the manager is already in navigation mode, unless forceActivate is
        /// set. Otherwise it recomputes the key-tip items, resets auto-open, makes the item's
        /// navigatable active, sets ActiveItem and finally calls item.OnEnter.
        /// </summary>
        protected internal void CheckActivateNavigation(INavigationItem item, bool forceActivate)
        {
            if (!forceActivate && SelectionManager != null && SelectionManager.IsInNavigationMode)
                return;
            AutoOpenMenuItems = DefaultAutoOpenMenuItems;
            KeyTipItems = GetKeyTipItems();
            if (SelectionManager != null)
            {
                SelectionManager.FocusNavigatable = true;
                SelectionManager.ActiveNavigatable = item.Navigatable;
            }
            ActiveItem = item;
            item.OnEnter();
        }
        protected internal INavigationItem PointerHighlightItem
        {
            get
            {
                return pointerHighlightItem;
            }
            set
            {
                // An equal value returns early, so the change handler runs only on a real change.
                if (PointerHighlightItem == value)
                    return;
                var prev = PointerHighlightItem;
                pointerHighlightItem = value;
                OnPointerHighlightItemChanged(prev);
            }
        }

        private void OnPointerHighlightItemChanged(INavigationItem prev)
        {
            // In auto-open mode, hovering an item selects it.
            if (PointerHighlightItem != null && AutoOpenMenuItems)
                PointerHighlightItem.IsSelected = true;
        }
        protected internal virtual void OnItemPointerEnter(INavigationItem item, Avalonia.Input.PointerEventArgs e)
        {
            PointerHighlightItem = item;
        }
        protected internal virtual void OnItemPointerLeave(INavigationItem item, Avalonia.Input.PointerEventArgs e)
        {
            // Hover is cleared only when the leaving item is the highlighted one, so a leave event
            // for another item keeps the current highlight.
            if (PointerHighlightItem == item)
                PointerHighlightItem = null;
        }
        protected internal void PreProcessKeyDown(KeyEventArgs e) { }

        /// <summary>
        /// Applies focusability to every non-null item of the owner.
        /// </summary>
        public void SetItemsFocusable(bool focusable)
        {
            var itemCount = Owner.ItemCount;
            for (var i = 0; i < itemCount; i++)
            {
                Owner.GetItem(i)?.SetFocusable(focusable);
            }
        }
    }
}
