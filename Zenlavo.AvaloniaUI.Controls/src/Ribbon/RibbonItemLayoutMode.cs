namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    /// <summary>
    /// How ribbon items are arranged inside a group.
    /// </summary>
    public enum RibbonItemLayoutMode {
        Default,
        // Creates a single column group.
        Column,
        // Enables row layout for ribbon items.
        Row
    }
}
