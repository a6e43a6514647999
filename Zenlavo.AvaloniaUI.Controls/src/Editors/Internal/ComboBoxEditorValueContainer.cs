/*
 * Keeps a pending single-item and multi-item selection while the base container reports
 * HasSavedValue, so callers read that pending selection instead of the combo box's live
 * SelectedItem or SelectedItems. The Try methods store a value only when HasSavedValue is true and
 * IsInEditorValueValidate is false, and return whether they stored it.
 */
using System.Collections;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Internal {
    public class ComboBoxEditorValueContainer : EditorValueContainer {
        object SavedSelectedItem = null;
        IList SavedSelectedItems = null;
        public ComboBoxEditorValueContainer(BaseEditor editor, Locker editorValueChangedLocker) : base(editor, editorValueChangedLocker) {
        }

        ComboBoxEditor ComboBox { get { return (ComboBoxEditor) Editor; } }

        /// <summary>
        /// While HasSavedValue is true, this returns the stored item even when it is null; it does
        /// not fall back to the live selection.
        /// </summary>
        internal object GetEditableSelectedItem() { return HasSavedValue ? SavedSelectedItem : ComboBox.SelectedItem; }
        internal IList GetEditableSelectedItems() { return HasSavedValue ? SavedSelectedItems : ComboBox.SelectedItems; }
        /// <summary>
        /// Both pending selections are cleared before the base clears its own saved state.
        /// </summary>
        internal override void FlushSavedValue() {
            SavedSelectedItem = null;
            SavedSelectedItems = null;
            base.FlushSavedValue();
        }

        internal bool TrySaveSelectedItem(object item) {
            if(!IsInEditorValueValidate && HasSavedValue) {
                SavedSelectedItem = item;
                return true;
            }
            return false;
        }

        internal bool TrySaveSelectedItems(IList items) {
            if(!IsInEditorValueValidate && HasSavedValue) {
                SavedSelectedItems = items;
                return true;
            }
            return false;
        }
    }
}
