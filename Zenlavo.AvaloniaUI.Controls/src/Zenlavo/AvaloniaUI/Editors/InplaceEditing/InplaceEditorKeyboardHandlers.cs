/*
 * Each handler decides whether an in-place editor needs a key press, casting the element to the
 * one kind it serves. The data control needs arrows, Tab and paging keys until focus sits at the
 * edge the key would move past. The spin editor claims only Ctrl+Up and Ctrl+Down. The text box
 * needs caret keys until the caret or selection reaches the matching end of its text.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public class DataGridNavigationHandler : IInplaceEditorNavigationHandler {
        public bool NeedsKey(InputElement element, KeyEventArgs e) {
            // The element must be a DataControlBase, because any other type makes this cast throw.
            var dataControl = ((DataControlBase)element);

            switch (e.Key) {
                case Key.Up:
                    return !IsFirstRowFocused(dataControl);
                case Key.Down:
                    return !IsLastRowFocused(dataControl);
                case Key.Left:
                    // The key is needed unless focus is in both the first column and the first
                    // row; the first column at FocusedVisibleIndex 3 returns true, while at index
                    // 0 it returns false.
                    return !IsFirstColumnFocused(dataControl) || !IsFirstRowFocused(dataControl);
                case Key.Right:
                    return !IsLastColumnFocused(dataControl) || !IsLastRowFocused(dataControl);
                case Key.Tab:
                    // Shift+Tab tests the top-left edge as Left does, and plain Tab tests the
                    // bottom-right edge as Right does.
                    if (e.KeyModifiers.HasFlag(KeyModifiers.Shift))
                        return !IsFirstColumnFocused(dataControl) || !IsFirstRowFocused(dataControl);
                    return !IsLastColumnFocused(dataControl) || !IsLastRowFocused(dataControl);
                case Key.PageUp:
                    return !IsFirstRowFocused(dataControl);
                case Key.PageDown:
                    return !IsLastRowFocused(dataControl);
                case Key.Enter:
                    return true;
                case Key.Escape:
                    // Escape is needed only while an editor is active, and F2 only while none is.
                    return dataControl.ActiveEditor != null;
                case Key.F2:
                    return dataControl.ActiveEditor == null;
                default:
                    return false;
            }
        }

        bool IsFirstRowFocused(DataControlBase dataControl) {
            return dataControl.FocusedVisibleIndex == 0;
        }

        bool IsLastRowFocused(DataControlBase dataControl) {
            // With VisibleRowCountCore 5, the last row is FocusedVisibleIndex 4.
            return dataControl.FocusedVisibleIndex == dataControl.VisibleRowCountCore - 1;
        }

        bool IsFirstColumnFocused(DataControlBase dataControl) {
            // Columns are compared with == against the focused column, not by position.
            return dataControl.VisibleColumns.First() == dataControl.FocusedColumnCore;
        }

        bool IsLastColumnFocused(DataControlBase dataControl) {
            return dataControl.VisibleColumns.Last() == dataControl.FocusedColumnCore;
        }
    }

    public class SpinEditorNavigationHandler : IInplaceEditorNavigationHandler {
        public bool NeedsKey(InputElement element, KeyEventArgs e) {
            // The modifiers must be exactly Control, so Ctrl+Shift+Up returns false.
            return e.KeyModifiers == KeyModifiers.Control && (e.Key == Key.Up || e.Key == Key.Down);
        }
    }

    public class TextBoxNavigationHandler : IInplaceEditorNavigationHandler {
        public bool NeedsKey(InputElement element, KeyEventArgs e) {
            var editor = ((TextBox)element);

            // A multi-line box needs Enter unless the modifiers are exactly Control, which leaves
            // Ctrl+Enter to the caller.
            if (e.Key == Key.Enter && e.KeyModifiers != KeyModifiers.Control && editor.AcceptsReturn) return true;

            if (e.Key == Key.Right || e.Key == Key.End) {
                if (e.KeyModifiers.HasFlag(KeyModifiers.Shift)) return true;

                var caretIndex = editor.CaretIndex;
                // With a selection, the key is needed if the selection covers less than the whole
                // text or Ctrl is held; all of "abc" selected with plain Right returns false.
                if (editor.SelectionStart != editor.SelectionEnd)
                    return editor.SelectedText != editor.Text || e.KeyModifiers.HasFlag(KeyModifiers.Control);
                // A null Text counts as length 0, so this returns false; with "abc" and the caret
                // at 2 it returns true.
                return caretIndex < (editor.Text?.Length ?? 0);
            }

            if (e.Key == Key.Left || e.Key == Key.Home) {
                if (e.KeyModifiers.HasFlag(KeyModifiers.Shift)) return true;
                var caretIndex = editor.CaretIndex;
                if (editor.SelectionStart != editor.SelectionEnd)
                    return editor.SelectedText != editor.Text || e.KeyModifiers.HasFlag(KeyModifiers.Control);
                // Left and Home are needed while the caret is past position 0.
                return caretIndex > 0;
            }

            return false;
        }
    }
}
