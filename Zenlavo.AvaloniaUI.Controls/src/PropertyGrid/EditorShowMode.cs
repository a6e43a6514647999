namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Which pointer action, and in which row, opens an editor.
    /// </summary>
    public enum EditorShowMode {
        PointerPressed, PointerPressedInFocusedRow, PointerReleased, PointerReleasedInFocusedRow,
        /// <summary>The name the editor owner uses for PointerPressed: the click that focuses a row opens its editor.</summary>
        ShowOnFocusedRow = PointerPressed
    }
}
