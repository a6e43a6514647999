namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Placement state of a dock item. Unset comes first, so it is the default value of a new field
    /// before any placement is known.
    /// </summary>
    public enum DockInfoState {
        Unset,
        /// <summary>
        /// The DockItem is docked in the dock panel.
        /// </summary>
        Docked,
        /// <summary>
        /// The DockItem is floating.
        /// </summary>
        Floating,
        /// <summary>
        /// The DockItem is auto hidden.
        /// </summary>
        AutoHidden
    }
}
