/*
 * Turns pointer presses and releases on rows or cells, and navigation keys, into focus moves on
 * the data control. Each event is then passed to the control's selection controller together with
 * the focus index from before the move. Presses on the auto-filter row, identified by a sentinel
 * index, only move focus and skip selection. Key handling is split into virtual On hooks so a
 * derived controller can change single keys; several hooks here do nothing and return false.
 */
#nullable enable
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class DataControlNavigationController : INavigationController {
        /// <summary>
        /// Sentinel index for the auto-filter row. It is negative, so every handler tests it before
        /// the general index &lt; 0 rejection.
        /// </summary>
        const int AutoFilterRowIndex = -2147483548;

        protected DataControlNavigationController(DataControlBase dataControl) {
            DataControl = dataControl;
        }
        protected DataControlBase DataControl { get; }
        protected bool IsCellNavigation => DataControl.IsCellNavigation;

        /// <summary>
        /// Counts as editing while an editor is open and also while the editor owner holds a
        /// request to reopen one.
        /// </summary>
        protected bool IsEditing => DataControl.IsEditing || DataControl.EditorOwner.HasRequestToReopenEditor;

        /// <summary>
        /// The old index is read before FocusedVisibleIndex is set. Selection then receives the new
        /// value read back from the control plus the old one. Negative indexes other than the
        /// auto-filter sentinel are ignored.
        /// </summary>
        void INavigationController.ProcessPointerPressedOnRow(KeyModifiers keyModifiers, int index, Interactive source, bool isLeftButton, int clickCount) {
            if(index == AutoFilterRowIndex) {
                DataControl.FocusedVisibleIndex = index;
                return;
            }
            if(index < 0)
                return;
            int oldFocusedVisibleIndex = DataControl.FocusedVisibleIndex;
            DataControl.FocusedVisibleIndex = index;
            DataControl.SelectionController.ProcessPointerPressedOnRow(DataControl.FocusedVisibleIndex, oldFocusedVisibleIndex, keyModifiers, isLeftButton);
            OnRowClick(index, isLeftButton, clickCount);
        }

        void INavigationController.ProcessPointerReleasedOnRow(KeyModifiers keyModifiers, int index, bool isLeftButton) {
            DataControl.SelectionController.ProcessPointerReleasedOnRow(index, keyModifiers, isLeftButton);
        }

        protected virtual void OnRowClick(int index, bool isLeftButton, int clickCount) {
        }
        /// <summary>
        /// Works like the row press, but also re-enables showing the editor on navigation. In cell
        /// navigation it focuses the column when that column allows focus; a null column, or one
        /// with AllowFocus false, leaves the focused column as it was. On the auto-filter row the
        /// column is focused without the AllowFocus check.
        /// </summary>
        void INavigationController.ProcessPointerPressedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase? column, bool isLeftButton, int clickCount) {
            if(index == AutoFilterRowIndex) {
                DataControl.FocusedVisibleIndex = index;
                DataControl.FocusedColumnCore = column;
                return;
            }
            if(index < 0)
                return;
            DataControl.CanShowEditorOnNavigation = true;
            if(column?.AllowFocus == true && DataControl.IsCellNavigation)
                DataControl.FocusedColumnCore = column;
            int oldFocusedVisibleIndex = DataControl.FocusedVisibleIndex;
            DataControl.FocusedVisibleIndex = index;
            DataControl.SelectionController.ProcessPointerPressedOnRow(DataControl.FocusedVisibleIndex, oldFocusedVisibleIndex, keyModifiers, isLeftButton);
            OnRowClick(index, isLeftButton, clickCount);
        }
        /// <summary>
        /// Release also re-enables showing the editor on navigation before selection handles it as
        /// a row release.
        /// </summary>
        void INavigationController.ProcessPointerReleasedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton) {
            DataControl.CanShowEditorOnNavigation = true;
            DataControl.SelectionController.ProcessPointerReleasedOnRow(index, keyModifiers, isLeftButton);
        }

        bool INavigationController.IsNavigationKey(Key key, KeyModifiers keyModifiers) {
            return IsNavigationKeyCore(key, keyModifiers);
        }

        /// <summary>
        /// Arrows, Home, End, PageUp, PageDown and Tab always count. Add, Subtract, Ctrl+A and
        /// Ctrl+Space count only while the control's IsEditing is false; this check ignores a
        /// pending reopen request. Ctrl must be the only modifier: Ctrl+Shift+A returns false.
        /// </summary>
        protected virtual bool IsNavigationKeyCore(Key key, KeyModifiers keyModifiers) {
            if(key == Key.Home || key == Key.End || key == Key.PageDown || key == Key.PageUp || key == Key.Right || key == Key.Left || key == Key.Down || key == Key.Up || key == Key.Tab)
                return true;
            if(DataControl.IsEditing)
                return false;
            switch(key) {
                case Key.Add:
                case Key.Subtract:
                    return true;
            }
            return keyModifiers == KeyModifiers.Control && (key == Key.A || key == Key.Space);
        }

        /// <summary>
        /// The local function maps each key to its hook. Keys whose hook returns void are always
        /// reported as handled, and the others report what their hook returns.
        /// </summary>
        bool INavigationController.ProcessKey(Key key, KeyModifiers keyModifiers) {
            bool ProcessKeyCore(Key key, KeyModifiers keyModifiers) {
                switch(key) {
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
                    case Key.Space:
                        return OnSpace(keyModifiers);
                }
                return false;
            }
            // The focus index is captured before the hook moves focus. Selection gets that old
            // index for every key, handled or not, except when focus started on the auto-filter
            // row.
            int oldFocusedIndex = DataControl.FocusedVisibleIndex;
            bool processed = ProcessKeyCore(key, keyModifiers);

            if(oldFocusedIndex != AutoFilterRowIndex)
                DataControl.SelectionController.ProcessKey(oldFocusedIndex, key, keyModifiers);
            return processed;
        }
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

        /// <summary>
        /// Left and Right act only in cell navigation and report whether the control moved; they
        /// pass false where Tab passes true.
        /// </summary>
        protected virtual bool OnRight(KeyModifiers modifiers) {
            return IsCellNavigation && DataControl.MoveNextCellCore(false);
        }

        protected virtual bool OnLeft(KeyModifiers modifiers) {
            return IsCellNavigation && DataControl.MovePrevCellCore(false);
        }

        /// <summary>
        /// Up forwards whether Ctrl is held; Down ignores modifiers.
        /// </summary>
        protected virtual void OnUp(KeyModifiers modifiers) {
            DataControl.MovePrevRowCore(modifiers.HasFlag(KeyModifiers.Control));
        }

        protected virtual void OnDown(KeyModifiers modifiers) {
            DataControl.MoveNextRowCore();
        }

        /// <summary>
        /// In cell navigation, plain End moves to the last cell. Ctrl+End, or End in row
        /// navigation, moves to the last row.
        /// </summary>
        protected virtual void OnEnd(KeyModifiers keyModifiers) {
            if(IsCellNavigation && !keyModifiers.HasFlag(KeyModifiers.Control))
                DataControl.MoveLastCell();
            else
                DataControl.MoveLastRowCore();
        }

        /// <summary>
        /// Mirror of End: plain Home in cell navigation moves to the first cell, otherwise to the
        /// first row.
        /// </summary>
        protected virtual void OnHome(KeyModifiers keyModifiers) {
            if(IsCellNavigation && !keyModifiers.HasFlag(KeyModifiers.Control))
                DataControl.MoveFirstCell();
            else
                DataControl.MoveFirstRowCore();
        }

        /// <summary>
        /// Ctrl+Tab, with or without Shift, moves focus out of the control and counts as handled.
        /// Plain Tab in row navigation returns false, leaving the key unhandled. In cell navigation
        /// Tab and Shift+Tab move to the next or previous cell and report handled even if no move
        /// happened.
        /// </summary>
        protected virtual bool OnTab(KeyModifiers modifiers) {
            if(modifiers.HasFlag(KeyModifiers.Control)) {
                MoveFocusOnTab(modifiers);
                return true;
            }
            if(!IsCellNavigation)
                return false;
            if(modifiers.HasFlag(KeyModifiers.Shift))
                DataControl.MovePrevCellCore(true);
            else
                DataControl.MoveNextCellCore(true);

            return true;
        }

        /// <summary>
        /// Asks the visual root's keyboard navigation handler to move focus from the data control
        /// to the next element, or the previous one when Shift is held. Nothing happens if the root
        /// is not an input root or has no handler.
        /// </summary>
        protected void MoveFocusOnTab(KeyModifiers modifiers) {
            var visualRoot = DataControl.GetVisualRoot() as IInputRoot;
            if(visualRoot == null)
                return;
            visualRoot.KeyboardNavigationHandler?.Move(DataControl,
                modifiers.HasFlag(KeyModifiers.Shift) ? NavigationDirection.Previous : NavigationDirection.Next, modifiers);
        }
    }
}
