/*
 * Lets a combo box editor hold its selected item and selected-items list next to the saved editor
 * value from the base container. The two getters return the held selection while a saved value
 * exists and the combo box's live selection otherwise. The Try methods store only when a value is
 * already saved and no validate-only pass is running, so TrySaveValue must run before them.
 * FlushSavedValue clears both before the base clears the saved value.
 */
using System.Collections;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace TallaRen.Vesta.Configurator.Controls.Containers;

public sealed class GridComboBoxEditorValueContainer : ZalmefenEditorValueContainer
{
    private object? savedSelectedItem;
    private IList? savedSelectedItems;

    public GridComboBoxEditorValueContainer(BaseEditor editor, Locker editorValueChangedLocker) : base(editor, editorValueChangedLocker)
    {
    }

    /// <summary>
    /// The cast throws InvalidCastException if the constructor was given an editor that is not a
    /// GridComboBoxEditor.
    /// </summary>
    private GridComboBoxEditor ComboBox => (GridComboBoxEditor)Editor;

    internal object? GetEditableSelectedItem()
    {
        return HasSavedValue ? savedSelectedItem : ComboBox.SelectedItem;
    }

    internal IList? GetEditableSelectedItems()
    {
        return HasSavedValue ? savedSelectedItems : ComboBox.SelectedItems;
    }

    internal override void FlushSavedValue()
    {
        savedSelectedItem = null;
        savedSelectedItems = null;
        base.FlushSavedValue();
    }

    internal bool TrySaveSelectedItem(object? item)
    {
        if (IsInEditorValueValidate || !HasSavedValue)
        {
            return false;
        }

        savedSelectedItem = item;
        return true;
    }

    internal bool TrySaveSelectedItems(IList? items)
    {
        if (IsInEditorValueValidate || !HasSavedValue)
        {
            return false;
        }

        savedSelectedItems = items;
        return true;
    }
}
