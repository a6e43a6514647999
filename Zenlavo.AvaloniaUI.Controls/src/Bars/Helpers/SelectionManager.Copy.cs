/*
 * Keeps one keyboard-navigation state per window for toolbars and ribbon groups: the selected
 * item, the navigatable that owns it, and a short history of focused elements outside navigation
 * items. Selecting an item marks it, enters it and makes its navigatable active, and deselecting
 * leaves it. Raw key-down events are forwarded to the active navigatable, and mouse clicks away
 * from navigation items end navigation. Ending navigation accepts any pending editor value, hides
 * access keys, deactivates the main menu, closes popups, clears the state and then returns focus
 * to the newest saved element that is still in the logical tree.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Input;
    using Avalonia.Input.Raw;
    using Avalonia.Controls.ApplicationLifetimes;
    using Avalonia.Interactivity;
    using Avalonia.LogicalTree;
    using Avalonia.Rendering;
    using Avalonia.VisualTree;
    using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
    using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
    using Zenlavo.AvaloniaUI.Controls.Common;
    using Zenlavo.AvaloniaUI.Controls.Ribbon;
    using Zenlavo.AvaloniaUI.Controls.Utils;
    using System.Collections.Generic;
    using System.Linq;
    public class SelectionManager : AvaloniaObject {
        /// <summary>
        /// Attached property that links a window, or any AvaloniaObject, to its manager instance.
        /// </summary>
        public static readonly AttachedProperty<SelectionManager> SelectionManagerProperty = AvaloniaProperty.RegisterAttached<SelectionManager, AvaloniaObject, SelectionManager>("SelectionManager");
        public static void SetSelectionManager(AvaloniaObject element, SelectionManager value) {
            element.SetValue(SelectionManagerProperty, value);
        }
        public static SelectionManager GetSelectionManager(AvaloniaObject element) {
            return element.GetValue(SelectionManagerProperty);
        }
        /// <summary>
        /// Returns the first manager found on an open window, in the order of the lifetime's
        /// Windows list. If no window has one, it creates a manager on the active window, or on
        /// MainWindow when none is active. Returns null outside a classic desktop lifetime or when
        /// there is no window to attach to.
        /// </summary>
        public static SelectionManager FindSelectionManager() {
            var lifeTime = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            if (lifeTime == null) 
                return null;
            foreach (Window item in lifeTime.Windows) {
                var manager = GetSelectionManager(item);
                if (manager != null)
                    return manager;
            }
            Window window = lifeTime.Windows.FirstOrDefault(w => w.IsActive);
            if (window == null)
                window = lifeTime.MainWindow;
            if (window == null)
                return null;
            var selectionManager = new SelectionManager();
            SetSelectionManager(window, selectionManager);
            return selectionManager;
        }
        protected internal ToolbarManager Manager { get; set; }
        /// <summary>
        /// Null while Manager is unset, so callers must check it before use.
        /// </summary>
        protected PopupManager PopupManager {
            get { return Manager != null ? Manager.PopupManager : null; }
        }
        public bool IsInNavigationMode {
            get { return ActiveNavigatable != null; }
        }
        /// <summary>
        /// With no popup open every item may be highlighted. While popups are open, only items
        /// inside a popup or items that can open themselves qualify, so the highlight cannot jump
        /// to a toolbar behind an open popup.
        /// </summary>
        public virtual bool CanHighlightItem(ToolbarItem item) {
            if(PopupManager == null || PopupManager.OpenedPopups.Count == 0)
                return true;
            if(IsItemLocatedInPopup(item) || ((INavigationItem)item).SupportAutoOpen)
                return true;
            return false;
        }
        /// <summary>
        /// Any item held by a menu counts as being in a popup. Any other item counts only if its
        /// direct holder or its root holder is a RibbonPageGroup with IsPopupGroup set.
        /// </summary>
        bool IsItemLocatedInPopup(ToolbarItem item) {
            if(item.HolderType != ToolbarItemsHolderType.Menu) {
                var group = item.Holder as RibbonPageGroup;
                if(group == null || !group.IsPopupGroup) {
                    group = item.GetRootHolder() as RibbonPageGroup;
                    if(group == null || !group.IsPopupGroup)
                        return false;
                }
            }
            return true;
        }
        protected internal void OnWindowClosed() {
        }
        INavigationItem selectedItem;
        public INavigationItem SelectedItem {
            get { return selectedItem; }
            // Assigning the current item again skips the change logic and only tries to give that
            // item keyboard focus again.
            set {
                if(SelectedItem == value) {
                    TryFocusItem(SelectedItem);
                    return;
                }
                var prevItem = SelectedItem;
                selectedItem = value;
                OnSelectedItemChanged(prevItem);
            }
        }
        void TryFocusItem(INavigationItem navigationItem) {
            if (navigationItem != null) navigationItem.Focus();
        }
        public INavigationItem PressedItem { get; set; }
        /// <summary>
        /// The old item is deselected and left before the new one is entered. ActiveNavigatable is
        /// cleared only when the new selection belongs to a different navigatable, or when there is
        /// none. The new item then becomes its navigatable's ActiveItem, and that navigatable,
        /// possibly null, becomes ActiveNavigatable.
        /// </summary>
        protected virtual void OnSelectedItemChanged(INavigationItem prevItem) {
            if (prevItem != null) {
                prevItem.IsSelected = false;
                prevItem.OnLeave();
                if (prevItem.Navigatable != SelectedItem?.Navigatable) {
                    ActiveNavigatable = null;
                }
            }
            if (SelectedItem != null) {
                SelectedItem.IsSelected = true;
                SelectedItem.OnEnter();
                if (SelectedItem.Navigatable != null) {
                    SelectedItem.Navigatable.Navigation.ActiveItem = SelectedItem;
                }
                ActiveNavigatable = SelectedItem.Navigatable;
            }
        }
        /// <summary>
        /// Access keys are hidden on the visual root of the active navigatable, or on the root of
        /// Manager once navigation has been cleared.
        /// </summary>
        protected void CloseMainMenuCore() {
            var control = ActiveNavigatable as Control ?? Manager;
            var inputRoot = control?.GetVisualRoot() as IInputRoot;
            if (inputRoot != null)
                inputRoot.ShowAccessKeys = false;
            Manager?.HotKeyManager.DeactivateMainMenu();
            Manager?.PopupManager.CloseAll();
        }
        protected bool IsInDeactivateNavigation { get; set; }
        public void DeactivateNavigation() {
            DeactivateNavigation(GetShouldRestoreFocus());
        }
        /// <summary>
        /// The flag makes nested calls that arrive while deactivation is running return at once.
        /// The editor value is accepted first, because AcceptEditorValue reaches the editor through
        /// ActiveNavigatable, which is cleared a few lines later. CloseMainMenuCore runs both
        /// before and after the state is cleared, so the first pass uses the navigatable's root and
        /// the second uses Manager's. The finally block resets FocusNavigatable even if a step
        /// throws.
        /// </summary>
        public void DeactivateNavigation(bool restoreFocus) {
            if (IsInDeactivateNavigation)
                return;
            IsInDeactivateNavigation = true;
            try {
                AcceptEditorValue();
                CloseMainMenuCore();
                SelectedItem = null;
                PressedItem = null;
                ActiveNavigatable = null;
                CloseMainMenuCore();
                RestoreFocus(restoreFocus);
            }
            finally {
                FocusNavigatable = false;
                IsInDeactivateNavigation = false;
            }
        }
        /// <summary>
        /// Focus is restored when any navigation state is set, or when the focused element lies
        /// inside a ToolbarContainerControl.
        /// </summary>
        bool GetShouldRestoreFocus() {
            if (ActiveNavigatable != null || SelectedItem != null || PressedItem != null)
                return true;
            var focused = Manager?.GetFocusManager()?.GetFocusedElement();
            return MxLayoutHelper.FindParent<ToolbarContainerControl>(focused as Control) != null;
        }
        protected void AcceptEditorValue() {
            ActiveNavigatable?.Navigation.AcceptEditValue();
        }
        /// <summary>
        /// Brings SelectedItem in line with the item's own IsSelected flag. An item that reports
        /// itself as unselected clears the selection only if it is the current one.
        /// </summary>
        protected internal void SetSelected(INavigationItem item) {
            if(item.IsSelected) {
                SelectedItem = item;
                return;
            }
            if(SelectedItem == item) {
                SelectedItem = null;
            }
        }
        /// <summary>
        /// Writes the field directly, so no IsSelected change, OnEnter or OnLeave call and no
        /// ActiveNavigatable update takes place.
        /// </summary>
        protected internal void SelectItemCore(INavigationItem item) {
            selectedItem = item;
        }
        /// <summary>
        /// Only key-down events are handled, and only while navigating. The handled state the
        /// navigatable sets is copied back onto the raw event.
        /// </summary>
        protected internal void PreProcessKeyEvents(RawKeyEventArgs e) {
            if (e.GetEventType() != RawKeyEventType.KeyDown || ActiveNavigatable == null)
                return;
            if (ActiveNavigatable != null) {
                var args = GetEventArgs(e);
                ActiveNavigatable.Navigation.PreProcessKeyDown(args);
                e.SetHandled(args.Handled);
            }
        }
        KeyEventArgs GetEventArgs(RawKeyEventArgs e) {
            return new KeyEventArgs() {
                Handled = e.GetHandled(),
                Key = e.GetKey(),
                KeyModifiers = e.GetModifiers().ConvertToKey(),
            };
        }
        /// <summary>
        /// Items that opt out through GetDeactivateNavigationOnClick keep navigation running after
        /// a click.
        /// </summary>
        protected internal virtual void OnItemClick(ToolbarItem item) {
            if(!item.GetDeactivateNavigationOnClick())
                return;
            DeactivateNavigation();
        }
        INavigatable activeNavigatable;
        protected internal INavigatable ActiveNavigatable {
            get { return activeNavigatable; }
            set { 
                if(ActiveNavigatable == value) return;
                var prev = ActiveNavigatable;
                activeNavigatable = value;
                OnActiveNavigatableChanged(prev);
            }
        }
        /// <summary>
        /// Item focusability moves from the old navigatable to the new one only while
        /// FocusNavigatable is set.
        /// </summary>
        protected virtual void OnActiveNavigatableChanged(INavigatable prev) {
            if(FocusNavigatable) {
                if(prev != null)
                    prev.Navigation.SetItemsFocusable(false);
                ActiveNavigatable?.Navigation.SetItemsFocusable(true);
            }
        }
        /// <summary>
        /// A left or right button press that does not land on a navigation item ends navigation,
        /// and a non-client left press always ends it. The result is always None, so the event is
        /// never blocked here.
        /// </summary>
        protected internal EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
            var eventType = e.GetEventType();
            if(eventType == RawPointerEventType.LeftButtonDown || eventType == RawPointerEventType.RightButtonDown) {
                if(GetNavigatableItemByPoint(e) == null) {
                    DeactivateNavigation();
                }
            }
            if (eventType == RawPointerEventType.NonClientLeftButtonDown) {
                DeactivateNavigation();
            }
            return EventPreProcessResult.None;
        }
        /// <summary>
        /// Hit-tests the visual root at the pointer position and walks up from the control hit to
        /// the nearest INavigatable.
        /// </summary>
        INavigatable GetNavigatableByPoint(RawPointerEventArgs e) {
            var target = e.GetVisualRoot().GetVisualAt(e.GetPoint().GetPosition()) as Control;
            if(target == null) return null;
            return target.FindParent<INavigatable>();
        }
        INavigationItem GetNavigatableItemByPoint(RawPointerEventArgs e) {
            var target = e.GetVisualRoot().GetVisualAt(e.GetPoint().GetPosition()) as Control;
            if(target == null) return null;
            return target.FindParent<INavigationItem>();
        }
        protected internal void RememberLastFocusedItem() {
            Avalonia.Input.IInputElement focusedElement = (Manager?.GetVisualRoot() as IInputRoot)?.FocusManager?.GetFocusedElement();
            RememberLastFocusedItem(focusedElement);
        }
        /// <summary>
        /// Records focus only while not navigating, and only for elements outside navigation items.
        /// The same element twice in a row is stored once. The history keeps five entries: adding a
        /// sixth distinct element drops the oldest.
        /// </summary>
        protected internal virtual void RememberLastFocusedItem(IInputElement focusedElement) {
            var element = focusedElement;
            if (element == null || ActiveNavigatable != null)
                return;
            if ((element as Control).FindParent<INavigationItem>() == null) {
                if (FocusedElements.Count == 0 || FocusedElements.Last() != element)
                    FocusedElements.Add(element);
            }
            if (FocusedElements.Count > 5) FocusedElements.RemoveAt(0);
        }
        /// <summary>
        /// A navigatable becomes active only when none is active, so an ongoing navigation is never
        /// taken over here.
        /// </summary>
        protected internal virtual void CheckActivateNavigation(INavigatable navigatable) {
            if(ActiveNavigatable == null)
                ActiveNavigatable = navigatable;
        }
        protected internal IInputElement SavedFocusElement {
            get {
                return FocusedElements.Count == 0 ? null : FocusedElements.Last();
            }
        }
        /// <summary>
        /// Focuses the newest saved element without removing it from the history, or clears focus
        /// when the history is empty.
        /// </summary>
        protected internal virtual void MoveFocusToPreviouslySaved() {
            if(SavedFocusElement != null) {
                SavedFocusElement.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
                return;
            }
            Manager?.GetFocusManager()?.ClearFocus();
        }
        protected internal virtual void RestoreFocus() {
            RestoreFocus(true);
        }
        /// <summary>
        /// Walks the history from newest to oldest and drops entries that are no longer attached to
        /// the logical tree. The first attached entry is focused, and the history is reset to hold
        /// just that element if it actually took focus. When no entry qualifies, focus is cleared.
        /// Passing false discards the history without moving focus.
        /// </summary>
        protected internal virtual void RestoreFocus(bool shouldRestoreFocus) {
            if(!shouldRestoreFocus) {
                FocusedElements.Clear();
                return;
            }
            while(FocusedElements.Count > 0) {
                var element = FocusedElements.Last();
                if(element is ILogical logicalElement && logicalElement.IsAttachedToLogicalTree) {
                    element.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
                    FocusedElements.Clear();
                    if(element.IsFocused) FocusedElements.Add(element);
                    return;
                }
                FocusedElements.RemoveAt(FocusedElements.Count - 1);
            }
            Manager?.GetFocusManager()?.ClearFocus();
        }
        /// <summary>
        /// For a toolbar in a container with a layout calculator, returns every toolbar in the
        /// calculator's order that has at least one item, so an empty owner is left out. In every
        /// other case the list holds only the owner.
        /// </summary>
        protected internal List<INavigatable> GetOrderedNavigatableList(INavigatable owner) {
            List<INavigatable> result = new List<INavigatable>();
            var tb = owner as Toolbar;
            if(tb == null || tb.Container == null) {
                result.Add(owner);
                return result;
            }
            ToolbarContainerLayoutPanel panel = tb.Container.PanelCore;
            if(panel == null || panel.Calculator == null) {
                result.Add(owner);
                return result;
            }
            List<ToolbarLayoutInfo> vtb = panel.Calculator.Toolbars;
            for(int i = 0; i < vtb.Count; i++) {
                Toolbar toolbar = vtb[i].Toolbar;
                if(toolbar != null && ((INavigatable)toolbar).ItemCount > 0) result.Add(toolbar);
            }
            return result;
        }
        /// <summary>
        /// Controls whether switching the active navigatable also switches which navigatable's
        /// items can take focus.
        /// </summary>
        public bool FocusNavigatable { get; set; }
        /// <summary>
        /// Focus history with the newest entry last.
        /// </summary>
        protected internal IList<IInputElement> FocusedElements { get; } = new WeakList<IInputElement>();
    }
}
