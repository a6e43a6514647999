namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// Whether closing a popup keeps or discards the value edited in it.
    /// </summary>
    public enum PopupCloseMode {
        Apply, Cancel,
        /// <summary>The name the combo box editor uses for Apply.</summary>
        Commit = Apply,
        /// <summary>Closing because an item was picked with the mouse or by touch: the pick is applied.</summary>
        SelectedItemChangingByMouseOrTouch = Apply
    }
}
