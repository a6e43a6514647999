namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Which pointer action, and in which row, opens an editor.
    /// </summary>
    public enum EditorShowMode {
        PointerPressed, PointerPressedInFocusedRow, PointerReleased, PointerReleasedInFocusedRow
    }
}
