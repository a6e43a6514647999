/*
 * Tracks keyboard navigation across toolbar items: the selected item, the pressed item and the
 * navigatable that currently owns navigation. Assigning SelectedItem updates the items' IsSelected
 * flags, calls OnLeave and OnEnter, and moves ActiveNavigatable, whose change in turn sets which
 * items can take focus while FocusNavigatable is on. Raw key-downs are forwarded to the active
 * navigatable, and mouse presses outside any navigation item end navigation through
 * DeactivateNavigation. A short history of focused elements outside navigation items lets
 * deactivation hand focus back. One instance is attached to a window and found again through
 * FindSelectionManager.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    public class SelectionManager : AvaloniaObject {
        /// <summary>
        /// Attached property that stores the manager on a window, so FindSelectionManager can reuse
        /// it instead of creating a second one.
        /// </summary>
        public static readonly AttachedProperty<SelectionManager> SelectionManagerProperty =
            AvaloniaProperty.RegisterAttached<SelectionManager, AvaloniaObject, SelectionManager>(
                "SelectionManager");

        public static void SetSelectionManager(AvaloniaObject element, SelectionManager value) {
            element.SetValue(SelectionManagerProperty, value);
        }

        public static SelectionManager GetSelectionManager(AvaloniaObject element) {
            return element.GetValue(SelectionManagerProperty);
        }

        /// <summary>
        /// Returns null outside a classic desktop lifetime. Otherwise it returns the first manager
        /// found on any open window. If none is found, it attaches a new one to the active window,
        /// falling back to the main window, so later calls return that same instance. It returns
        /// null when neither window exists.
        /// </summary>
        public static SelectionManager? FindSelectionManager() {
            if (Application.Current?.ApplicationLifetime is not
                Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime lifetime) {
                return null;
            }

            // Прежде всего:
            // если в проекте есть уже созданный инстанс, используем его.
            foreach (var openWindow in lifetime.Windows) {
                if (GetSelectionManager(openWindow) is { } existing) {
                    return existing;
                }
            }

            // Если существующих инстансов нет, пытаемся определить, с каким окном связывать менеджер.
            var window = lifetime.Windows.FirstOrDefault(w => w.IsActive) ??
                         lifetime.MainWindow;

            if (window is null) {
                return null;
            }

            var mgr = new SelectionManager();
            SetSelectionManager(window, mgr);
            return mgr;
        }
        #region Properties

        /// <summary>
        /// Supplies the popup, hot key and focus managers; while it is null, the steps that use
        /// them do nothing.
        /// </summary>
        protected internal ToolbarManager? Manager { get; set; }

        protected PopupManager? PopupManager => Manager?.PopupManager;

        public bool IsInNavigationMode => ActiveNavigatable != null;
        #endregion
        #region Methods
        /// <summary>
        /// With no popup manager or no open popups, every item may highlight. While popups are
        /// open, only items in a menu or popup group, or items whose SupportAutoOpen is true, may
        /// highlight.
        /// </summary>
        public virtual bool CanHighlightItem(ToolbarItem item) {
            if (PopupManager == null || PopupManager.OpenedPopups.Count == 0) {
                return true;
            }

            if(IsItemLocatedInPopup(item) || ((INavigationItem)item).SupportAutoOpen) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the holder type is Menu, or when the direct holder or the root holder is a
        /// RibbonPageGroup with IsPopupGroup set.
        /// </summary>
        bool IsItemLocatedInPopup(ToolbarItem item) {
            if (item.HolderType is not ToolbarItemsHolderType.Menu &&
                (item.Holder as RibbonPageGroup is not { IsPopupGroup: true } &&
                 item.GetRootHolder() as RibbonPageGroup is not { IsPopupGroup: true })) {
                return false;
            } else {
                return true;
            }
        }

        protected internal void OnWindowClosed() {
        }
        #endregion
        #region Selection
        private INavigationItem? selectedItem;
        public INavigationItem? SelectedItem {
            get => selectedItem;
            // Assigning the current value again raises no change and only focuses that item again;
            // a new value is stored before OnSelectedItemChanged runs, so the handler sees it as
            // SelectedItem.
            set {
                if (SelectedItem == value) {
                    TryFocusItem(SelectedItem);
                    return;
                }
                var prevItem = SelectedItem;
                selectedItem = value;
                OnSelectedItemChanged(prevItem);
            }
        }

        void TryFocusItem(INavigationItem? navigationItem) {
            navigationItem?.Focus();
        }

        /// <summary>
        /// Cleared only by DeactivateNavigation; while it is set, GetShouldRestoreFocus returns
        /// true.
        /// </summary>
        public INavigationItem? PressedItem { get; set; }


        /// <summary>
        /// ActiveNavigatable is reset only when the new item belongs to a different navigatable, or
        /// when the selection is cleared. Moving between two items of one toolbar therefore keeps
        /// the same ActiveNavigatable and raises no focusability change. The new item also becomes
        /// its navigatable's ActiveItem.
        /// </summary>
        protected virtual void OnSelectedItemChanged(INavigationItem? prevItem) {
            if (prevItem != null) {
                prevItem.IsSelected = false;
                prevItem.OnLeave();
                if (prevItem.Navigatable != SelectedItem?.Navigatable) {
                    ActiveNavigatable = null;
                }
            }

            if (SelectedItem is not null) {
                SelectedItem.IsSelected = true;
                SelectedItem.OnEnter();
                if (SelectedItem.Navigatable != null) {
                    SelectedItem.Navigatable.Navigation.ActiveItem = SelectedItem;
                }

                ActiveNavigatable = SelectedItem.Navigatable;
            }
        }

        /// <summary>
        /// The access-key root is taken from the active navigatable, falling back to the manager.
        /// After hiding access keys, the main menu is deactivated and every popup is closed.
        /// </summary>
        protected void CloseMainMenuCore() {
            var item = ActiveNavigatable as Control ?? Manager;
            if ((item == null ? null : V11CompatibilityExtensions.GetVisualRoot(item)) is IInputElement root) {
                root.SetShowAccessKeys(false);
            }

            Manager?.HotKeyManager.DeactivateMainMenu();
            Manager?.PopupManager.CloseAll();
        }


        /// <summary>
        /// Decides from the current state whether focus should be handed back.
        /// </summary>
        public void DeactivateNavigation() {
            DeactivateNavigation(GetShouldRestoreFocus());
        }

        protected bool IsInDeactivateNavigation { get; set; }
        /// <summary>
        /// The flag makes nested calls return at once while the sequence runs. The editor value is
        /// accepted first because it goes through ActiveNavigatable, which is cleared a few steps
        /// later. FocusNavigatable is reset only in finally, so the switch of ActiveNavigatable to
        /// null still makes the old items unfocusable.
        /// </summary>
        public void DeactivateNavigation(bool restoreFocus) {
            if (IsInDeactivateNavigation) {
                return;
            }

            IsInDeactivateNavigation = true;
            try {
                AcceptEditorValue();
                CloseMainMenuCore();
                SelectedItem = null;
                PressedItem = null;
                ActiveNavigatable = null;
                CloseMainMenuCore();
                RestoreFocus(restoreFocus);
            } finally {
                FocusNavigatable = false;
                IsInDeactivateNavigation = false;
            }
        }

        /// <summary>
        /// True while any navigation state is held. Otherwise it is true only if the focused
        /// control sits inside a ToolbarContainerControl.
        /// </summary>
        bool GetShouldRestoreFocus() {
            if (ActiveNavigatable != null || SelectedItem != null || PressedItem != null) {
                return true;
            } else {
                var focusManager = Manager?.GetFocusManager();
                var focusedControl = focusManager?.GetFocusedElement();
                return focusedControl is Control c
                       && c.FindParent<ToolbarContainerControl>() != null;
            }
        }


        /// <summary>
        /// Does nothing when no navigatable is active.
        /// </summary>
        protected void AcceptEditorValue() {
            ActiveNavigatable?.Navigation.AcceptEditValue();
        }

        /// <summary>
        /// Mirrors an item's own IsSelected flag into the manager. A deselected item clears the
        /// selection only if it is the current one, so it cannot clear another item's selection.
        /// </summary>
        protected internal void SetSelected(INavigationItem item) {
            if (item.IsSelected) {
                SelectedItem = item;
            } else {
                if (SelectedItem == item) {
                    SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Writes the field directly. No IsSelected, OnEnter or ActiveNavigatable updates run.
        /// </summary>
        protected internal void SelectItemCore(INavigationItem? item) {
            selectedItem = item;
        }
        #endregion
        #region Key processing
        /// <summary>
        /// Only key-downs are handled, and only while a navigatable is active. The handled flag set
        /// by PreProcessKeyDown is copied back to the raw event.
        /// </summary>
        protected internal void PreProcessKeyEvents(RawKeyEventArgs e) {
            if (e.GetEventType() != RawKeyEventType.KeyDown || ActiveNavigatable == null) {
                return;
            }

            if (ActiveNavigatable is not null) {
                var args = GetEventArgs(e);
                ActiveNavigatable.Navigation.PreProcessKeyDown(args);
                e.SetHandled(args.Handled);
            }
        }

        /// <summary>
        /// Builds routed-style key arguments from the raw event, carrying over its handled state
        /// and converting its modifiers.
        /// </summary>
        KeyEventArgs GetEventArgs(RawKeyEventArgs e) {
            return new KeyEventArgs() {
                Handled = e.GetHandled(),
                Key = e.GetKey(),
                KeyModifiers = MxKeyModifiersUtils.ConvertToKey(e.GetModifiers()),
            };
        }
        #endregion
        #region Mouse
        /// <summary>
        /// Items that do not deactivate navigation on click leave the selection untouched.
        /// </summary>
        protected internal virtual void OnItemClick(ToolbarItem item) {
            if (!item.GetDeactivateNavigationOnClick()) {
                return;
            }

            DeactivateNavigation();
        }

        protected internal INavigatable? ActiveNavigatable {
            get => activeNavigatable;
            // Assigning the same navigatable is ignored, so OnActiveNavigatableChanged runs only
            // on a real change.
            set {
                if (ActiveNavigatable == value) {
                    return;
                }

                var prev = ActiveNavigatable;
                activeNavigatable = value;
                OnActiveNavigatableChanged(prev);
            }
        }
        INavigatable? activeNavigatable;
        /// <summary>
        /// Acts only while FocusNavigatable is true: the previous navigatable's items stop being
        /// focusable and the new one's become focusable.
        /// </summary>
        protected virtual void OnActiveNavigatableChanged(INavigatable? prev) {
            if (FocusNavigatable) {
                if (prev != null) {
                    prev.Navigation.SetItemsFocusable(false);
                }

                ActiveNavigatable?.Navigation.SetItemsFocusable(true);
            }
        }

        /// <summary>
        /// A left or right press not over a navigation item ends navigation, and a non-client left
        /// press always does. The result is always None.
        /// </summary>
        protected internal EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
            var eventType = e.GetEventType();
            if (eventType is RawPointerEventType.LeftButtonDown or RawPointerEventType.RightButtonDown) {
                if (GetNavigatableItemByPoint(e) == null) {
                    DeactivateNavigation();
                }
            }

            if (e.GetEventType() == RawPointerEventType.NonClientLeftButtonDown) {
                DeactivateNavigation();
            }

            return EventPreProcessResult.None;
        }

        /// <summary>
        /// False only for a left or right press outside any navigation item while popups are open.
        /// With no popup manager, null != true makes the press allowed.
        /// </summary>
        internal bool CanPreProcessMouseEvents(RawPointerEventArgs e) {
            var eventType = e.GetEventType();
            if (eventType is RawPointerEventType.LeftButtonDown or RawPointerEventType.RightButtonDown) {
                if (GetNavigatableItemByPoint(e) == null) {
                    return PopupManager?.OpenedPopups.Any() != true;
                }
            }

            return true;
        }

        /// <summary>
        /// Hit-tests the pointer position in the event's visual root and walks up to the nearest
        /// INavigatable.
        /// </summary>
        INavigatable? GetNavigatableByPoint(RawPointerEventArgs e) {
            if (e.GetVisualRoot()?.GetVisualAt(e.GetPoint().GetPosition()) is not Control visual) return null;
            return visual.FindParent<INavigatable>();
        }

        /// <summary>
        /// Same hit test, but walks up to the nearest INavigationItem.
        /// </summary>
        INavigationItem? GetNavigatableItemByPoint(RawPointerEventArgs e) {
            if (e.GetVisualRoot()?.GetVisualAt(e.GetPoint().GetPosition()) is not Control visual) return null;
            return visual.FindParent<INavigationItem>();
        }
        #endregion
        #region Focus
        protected internal void RememberLastFocusedItem() {
             var focusedElement = Manager?.GetFocusManager()?.GetFocusedElement();
            RememberLastFocusedItem(focusedElement);
        }
        /// <summary>
        /// Nothing is recorded for a null element or while navigation is active. Elements inside
        /// navigation items are skipped, and an element equal to the newest entry is not added
        /// again. Once the history holds more than five entries, the oldest is dropped.
        /// </summary>
        protected internal virtual void RememberLastFocusedItem(IInputElement? focusedElement) {
            if (focusedElement is not { } element ||
                ActiveNavigatable != null) {
                return;
            }

            if (((Control)element).FindParent<INavigationItem>() == null) {
                if (FocusedElements.Count == 0 ||
                    FocusedElements.Last() != element) {
                    FocusedElements.Add(element);
                }
            }
            
            if (FocusedElements.Count > 5) {
                FocusedElements.RemoveAt(0);
            }
        }


        /// <summary>
        /// An already active navigatable is never replaced here.
        /// </summary>
        protected internal virtual void CheckActivateNavigation(INavigatable navigatable) {
            if (ActiveNavigatable == null) {
                ActiveNavigatable = navigatable;
            }
        }

        /// <summary>
        /// The newest entry of the history.
        /// </summary>
        protected internal IInputElement? SavedFocusElement => FocusedElements.Count > 0
                ? FocusedElements.Last()
                : null;

        /// <summary>
        /// Focuses the newest saved element without removing it. If the history is empty, focus is
        /// cleared instead.
        /// </summary>
        protected internal virtual void MoveFocusToPreviouslySaved() {
            if (SavedFocusElement != null) {
                SavedFocusElement.Focus();
            } else {
                var manager = Manager;
                if (manager == null) {
                    return;
                }

                manager.GetFocusManager()?.ClearFocus();
            }
        }
        
        protected internal virtual void RestoreFocus() {
            RestoreFocus(true);
        }

        /// <summary>
        /// Walks the history from newest to oldest and drops entries no longer attached to the
        /// logical tree. The first attached entry is focused, and the history is reset to just that
        /// entry if it really took focus. Example: for A, B, C with C detached, C is removed, B is
        /// focused and the history becomes B alone. If nothing usable remains, focus is cleared;
        /// with false, the history is emptied and focus is left alone.
        /// </summary>
        protected internal virtual void RestoreFocus(bool shouldRestoreFocus) {
            if (shouldRestoreFocus) {
                while (FocusedElements.Count > 0) {
                    var focusedElement = FocusedElements.Last();
                    if (focusedElement is ILogical { IsAttachedToLogicalTree: true }) {
                        focusedElement.Focus();
                        FocusedElements.Clear();
                        if (focusedElement.IsFocused) {
                            FocusedElements.Add(focusedElement);
                        }

                        return;
                    } else {
                        FocusedElements.RemoveAt(FocusedElements.Count - 1);
                    }
                }
            } else {
                FocusedElements.Clear();
                return;
            }

            var manager = Manager;
            if (manager == null) {
                return;
            }
            manager.GetFocusManager()?.ClearFocus();
        }
        #endregion
        #region Navigation
        /// <summary>
        /// For a toolbar in a container whose panel has a calculator, it returns the calculator's
        /// toolbars in layout order, keeping only those with items, so an empty owner is left out.
        /// In any other case it returns the owner alone.
        /// </summary>
        protected internal List<INavigatable> GetOrderedNavigatableList(INavigatable owner) {
            List<INavigatable> navigatablesList = new List<INavigatable>();
            var t = owner as Toolbar;
            if (t == null || t.Container == null) {
                navigatablesList.Add(owner);
                return navigatablesList;
            }

            var panel = t.Container.PanelCore;
            if (panel == null || panel.Calculator == null) {
                navigatablesList.Add(owner);
                return navigatablesList;
            }

            List<ToolbarLayoutInfo> toolbars = panel.Calculator.Toolbars;
            for (int i = 0; i < toolbars.Count; i++) {
                var _toolbar = toolbars[i].Toolbar;
                if (_toolbar != null && _toolbar.ItemCount > 0) {
                    navigatablesList.Add(_toolbar);
                }
            }

            return navigatablesList;
        }

        /// <summary>
        /// Turns on focusability switching in OnActiveNavigatableChanged; every
        /// DeactivateNavigation resets it to false.
        /// </summary>
        public bool FocusNavigatable { get; set; }

        /// <summary>
        /// Focus history read by RememberLastFocusedItem, SavedFocusElement and RestoreFocus, with
        /// the newest entry last.
        /// </summary>
        protected internal IList<IInputElement> FocusedElements { get; } = new WeakList<IInputElement>();
        #endregion
    }
}
