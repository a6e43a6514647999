/*
 * Internal contract for a text mask that holds an edit value and the display text derived from it.
 * Editing operations (Insert, Delete, Backspace, Spin, cursor moves, Undo and Redo) each return a
 * bool, and pending changes can be checked and flushed separately. Selection anchor and cursor are
 * reported as positions, and the mask exposes Changing and Changed events along with IsMatch and
 * IsFinal state.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    interface ITextEditMask : IDisplayTextGetter {
        void SetEditValue(object value, bool isUpdate = false, bool isSelectAll = false);
        object GetEditValue();

        bool Insert(string txt);
        bool Delete();
        bool Backspace();
        bool Spin(bool isUp);

        bool CursorHome(bool forceSelection = false);
        bool CursorEnd(bool forceSelection = false);
        bool CursorMoveFar(bool forceSelection = false, bool isNeededKeyCheck = false);
        bool CursorMoveNear(bool forceSelection = false, bool isNeededKeyCheck = false);

        bool PendingChanges { get; }
        bool FlushPendingChanges();

        string DisplayText { get; }

        /// <summary>
        /// Both positions carry the Display prefix, matching DisplayText rather than the edit
        /// value.
        /// </summary>
        int DisplaySelectionAnchor { get; }
        int DisplayCursorPosition { get; }
        void SelectAll();
        void Select(int displaySelectionAnchorPosition, int? displayCursorPosition = null);

        bool CanUndo { get; }
        bool CanRedo { get; }
        bool Undo();
        bool Redo();

        bool IsMatch { get; }
        bool IsFinal { get; }

        event EventHandler Changed;
        event EventHandler<TextEditMaskChangingEventArgs> Changing;
    }
}
