/*
 * Turns pointer presses and releases on rows and cells, and navigation keys, into focus moves on a
 * data control, and hands selection changes to that control's selection controller. Pointer
 * handlers first set FocusedVisibleIndex (and the focused column in cell navigation), then pass
 * both the new and the previous index to the selection controller, then call the OnRowClick hook.
 * ProcessKey sends a key to a virtual handler and then reports it to the selection controller.
 * Subclasses override the virtual handlers. Ctrl+Tab moves keyboard focus out of the control
 * through an Avalonia navigation method found by reflection.
 */
using System;
using System.Reflection;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class DataControlNavigationController : INavigationController {
        /// <summary>
        /// Special visible index for the footer row. A press on it only moves focus there and skips
        /// selection and OnRowClick. Keys pressed while it is focused are not passed to the
        /// selection controller.
        /// </summary>
        const int FooterIndex = int.MinValue + 100;
        protected DataControlNavigationController(DataControlBase dataControl) {
            DataControl = dataControl;
        }
        protected DataControlBase DataControl { get; }
        protected bool IsCellNavigation => DataControl.IsCellNavigation;
        /// <summary>
        /// Counts as editing while an editor is open, and also while the editor owner has a pending
        /// request to reopen one.
        /// </summary>
        protected bool IsEditing { get => DataControl.IsEditing || DataControl.EditorOwner.HasRequestToReopenEditor; }
        void INavigationController.ProcessPointerPressedOnRow(KeyModifiers keyModifiers, int index, Interactive source, bool isLeftButton, int clickCount) {
            if(index == FooterIndex) {
                DataControl.FocusedVisibleIndex = index;
                return;
            }
            // Any other negative index is ignored, so focus and selection stay as they are.
            if(index < 0) return;

            // The old index is read before focus moves, so that the selection controller receives
            // both the previous and the new focused row.
            int prevIndex = DataControl.FocusedVisibleIndex;
            DataControl.FocusedVisibleIndex = index;
            DataControl.SelectionController.ProcessPointerPressedOnRow(DataControl.FocusedVisibleIndex, prevIndex, keyModifiers, isLeftButton);
            OnRowClick(index, isLeftButton, clickCount);
        }

        void INavigationController.ProcessPointerReleasedOnRow(KeyModifiers keyModifiers, int index, bool isLeftButton = true) {
            DataControl.SelectionController.ProcessPointerReleasedOnRow(index, keyModifiers, isLeftButton);

        }
        /// <summary>
        /// Runs after focus and selection have been updated for a press. The base does nothing, and
        /// clickCount is passed through so overrides can react to repeated clicks.
        /// </summary>
        protected virtual void OnRowClick(int index, bool isLeftButton, int clickCount) { }
        void INavigationController.ProcessPointerPressedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton, int clickCount = 1) {
            if(index == FooterIndex) {
                DataControl.FocusedVisibleIndex = index;
                DataControl.FocusedColumnCore = column;
                return;
            }
            if(index < 0) return;
            DataControl.CanShowEditorOnNavigation = true;

            // The column takes focus only if it allows focus and the control uses cell navigation.
            // Otherwise the row still changes but the focused column stays the same.
            if(column?.AllowFocus == true && DataControl.IsCellNavigation) {
                DataControl.FocusedColumnCore = column;
            }
            int prevIndex = DataControl.FocusedVisibleIndex;
            DataControl.FocusedVisibleIndex = index;
            DataControl.SelectionController.ProcessPointerPressedOnRow(DataControl.FocusedVisibleIndex, prevIndex, keyModifiers, isLeftButton);
            OnRowClick(index, isLeftButton, clickCount);
        }
        void INavigationController.ProcessPointerReleasedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton = true) {
            DataControl.CanShowEditorOnNavigation = true;
            DataControl.SelectionController.ProcessPointerReleasedOnRow(index, keyModifiers, isLeftButton);
        }
        bool INavigationController.IsNavigationKey(Key key, KeyModifiers keyModifiers) {
            return IsNavigationKeyCore(key, keyModifiers);
        }
        protected virtual bool IsNavigationKeyCore(Key key, KeyModifiers keyModifiers) {
            // Arrow keys, Home/End, PageUp/PageDown and Tab count as navigation keys even while
            // editing. Add/Subtract and Ctrl+A/Ctrl+Space count only when not editing.
            if(key == Key.Down || key == Key.Up || key == Key.Right || key == Key.Left || key == Key.Home || key == Key.End || key == Key.PageUp || key == Key.PageDown || key == Key.Tab)
                return true;

            if(DataControl.IsEditing)
                return false;

            switch(key) {
                case Key.Add:
                case Key.Subtract:
                    return true;
            }
            // The modifiers must be exactly Control, so Ctrl+Shift+A is not a navigation key.
            if(keyModifiers == KeyModifiers.Control && (key == Key.A || key == Key.Space))
                return true;
            return false;
        }
        /// <summary>
        /// Returns whether the key was handled. Up, Down, Home, End and the page keys always report
        /// handled, and the other cases return their handler's result. Keys outside the switch,
        /// such as Ctrl+A, return false here but still reach the selection controller.
        /// </summary>
        bool INavigationController.ProcessKey(KeyEventArgs e) {
            bool ProcessKeyCore(KeyEventArgs e) {
                KeyModifiers keyModifiers = e.KeyModifiers;
                switch(e.Key) {
                    case Key.Up:
                        OnUp(keyModifiers);
                        return true;
                    case Key.Down:
                        OnDown(keyModifiers);
                        return true;
                    case Key.Home:
                        OnHome(keyModifiers);
                        return true;
                    case Key.End:
                        OnEnd(keyModifiers);
                        return true;
                    case Key.PageUp:
                        OnPageUp();
                        return true;
                    case Key.PageDown:
                        OnPageDown();
                        return true;
                    case Key.Tab:
                        return OnTab(keyModifiers);
                    case Key.Left:
                        return OnLeft(keyModifiers);
                    case Key.Right:
                        return OnRight(keyModifiers);
                    case Key.Add:
                        return OnPlus(keyModifiers);
                    case Key.Subtract:
                        return OnMinus(keyModifiers);
                    case Key.Space: //Ctrl+Space, Space
                        return OnSpace(keyModifiers);
                }
                return false;
            }
            // Captured before the move, so the selection controller gets the index that was
            // focused before the key. The call is skipped when that index was the footer.
            int prevIndex = DataControl.FocusedVisibleIndex;
            bool result = ProcessKeyCore(e);
            if(prevIndex != FooterIndex)
                DataControl.SelectionController.ProcessKey(prevIndex, e.Key, e.KeyModifiers);
            return result;
        }
        /// <summary>
        /// The base handlers for Space, Add and Subtract do nothing and report the key as
        /// unhandled.
        /// </summary>
        protected virtual bool OnSpace(KeyModifiers keyModifiers) {
            return false;

        }
        protected virtual void OnPageDown() {
            DataControl.MoveNextPage();
        }
        protected virtual void OnPageUp() {
            DataControl.MovePrevPage();
        }

        protected virtual bool OnMinus(KeyModifiers modifiers) {
            return false;
        }

        protected virtual bool OnPlus(KeyModifiers modifiers) {
            return false;
        }

        protected virtual bool OnRight(KeyModifiers modifiers) {
            // In row navigation this returns false and the key stays unhandled. In cell navigation
            // it returns the result of the move.
            return IsCellNavigation && DataControl.MoveNextCellCore(false);
        }
        protected virtual bool OnLeft(KeyModifiers modifiers) {
            return IsCellNavigation && DataControl.MovePrevCellCore(false);
        }
        protected virtual void OnUp(KeyModifiers modifiers) {
            // Only Up passes the Control state to the move; Down ignores modifiers.
            DataControl.MovePrevRowCore(modifiers.HasFlag(KeyModifiers.Control));
        }
        protected virtual void OnDown(KeyModifiers modifiers) {
            DataControl.MoveNextRowCore();
        }
        protected virtual void OnEnd(KeyModifiers keyModifiers) {
            // In cell navigation, plain End goes to the last cell. Ctrl+End, or End in row
            // navigation, goes to the last row. Home below follows the same rule with the first
            // cell and first row.
            if(IsCellNavigation && !keyModifiers.HasFlag(KeyModifiers.Control)) {
                DataControl.MoveLastCell(); 
                return;
            }
            DataControl.MoveLastRowCore();
        }
        protected virtual void OnHome(KeyModifiers keyModifiers) {
            if(IsCellNavigation && !keyModifiers.HasFlag(KeyModifiers.Control)) {
                DataControl.MoveFirstCell();
                return;
            }
            DataControl.MoveFirstRowCore();
        }
        /// <summary>
        /// Ctrl+Tab, with or without Shift, always moves keyboard focus out of the control and
        /// reports handled. Plain Tab is unhandled in row navigation. In cell navigation, Tab steps
        /// to the next cell and Shift+Tab to the previous one.
        /// </summary>
        protected virtual bool OnTab(KeyModifiers modifiers) {
            if(modifiers.HasFlag(KeyModifiers.Control)) {
                MoveFocusOnTab(modifiers);
                return true;
            }
            if(!IsCellNavigation)
                return false;

            if(modifiers.HasFlag(KeyModifiers.Shift)) {
                DataControl.MovePrevCellCore(true);
            } else {
                DataControl.MoveNextCellCore(true);
            }
            return true;
        }
        protected void MoveFocusOnTab(KeyModifiers modifiers) {
            // Finds the public static KeyboardNavigationHandler.GetNext(IInputElement,
            // NavigationDirection) in Avalonia's input assembly on first use and caches it. Throws
            // InvalidOperationException if either the type or the method is missing.
            void InitializeNextMethodInfoIfNeeded() {
                if(getNextMethodInfo == null) {
                    Type type = typeof(IInputElement).Assembly.GetType("Avalonia.Input.KeyboardNavigationHandler");
                    getNextMethodInfo = type?.GetMethod("GetNext", BindingFlags.Static | BindingFlags.Public, new Type[] { typeof(IInputElement), typeof(NavigationDirection) });
                    if(getNextMethodInfo == null) 
                        throw new InvalidOperationException("KeyboardNavigationHandler.GetNext is not found");
                }
            }
            // Starts from the data control itself, using Previous when Shift is held and Next
            // otherwise, and focuses the element found using the Tab navigation method. If no
            // element is returned, nothing gets focus.
            void FocusNextControl(KeyModifiers modifiers) {
                (getNextMethodInfo.Invoke(DataControl, new object[] { DataControl, modifiers.HasFlag(KeyModifiers.Shift) ? NavigationDirection.Previous : NavigationDirection.Next }) as IInputElement)?.Focus(Avalonia.Input.NavigationMethod.Tab);
            }
            InitializeNextMethodInfoIfNeeded();
            FocusNextControl(modifiers);
        }
        /// <summary>
        /// Cached per controller instance and filled on the first Ctrl+Tab.
        /// </summary>
        private MethodInfo getNextMethodInfo;
    }
}
