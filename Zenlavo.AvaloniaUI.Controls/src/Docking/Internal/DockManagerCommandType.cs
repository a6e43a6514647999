namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Specifies a command that is executed by a <see cref="DockManager"/>.
    /// </summary>
    public enum DockManagerCommandType {
        /// <summary>
        /// Hides the specified <see cref="DockItemBase"/> at its left or right side.
        /// </summary>
        AutoHide,
        /// <summary>
        /// Changes the auto hidden state of the specified <see cref="DockItemBase"/>.
        /// </summary>
        ToggleAutoHide,
        /// <summary>
        /// Closes the specified <see cref="DockItemBase"/>.
        /// </summary>
        Close,
        /// <summary>
        /// Closes all <see cref="DockPanelBase"/> controls that contain the specified <see cref="DockItemBase"/>,
        /// except for that <see cref="DockItemBase"/> if it is a <see cref="DockPanel"/>.
        /// </summary>
        CloseAllButThis,
        /// <summary>
        /// Closes all tabs in the specified <see cref="DockPanelBase"/>.
        /// </summary>
        CloseAllTabs,
        /// <summary>
        /// Closes all documents.
        /// </summary>
        CloseAllDocuments,
        /// <summary>
        /// Docks the specified <see cref="DockItemBase"/> to the left, right, top or bottom side
        /// of a parent panel.
        /// </summary>
        Dock,
        /// <summary>
        /// Floats the specified <see cref="DockItemBase"/>.
        /// </summary>
        Float,
        /// <summary>
        /// Floats all dock items.
        /// </summary>
        FloatAll,
        /// <summary>
        /// Docks the specified <see cref="DockItemBase"/> that was previously hidden
        /// by the <see cref="AutoHide"/> command.
        /// </summary>
        Pin,
        /// <summary>
        /// Unpins the specified <see cref="DockItemBase"/>.
        /// </summary>
        Unpin,
        /// <summary>
        /// Maximizes or restores the specified floating <see cref="DockItemBase"/>.
        /// </summary>
        ToggleMaximize,
        /// <summary>
        /// Maximizes the specified floating <see cref="DockItemBase"/>.
        /// </summary>
        Maximize,
        /// <summary>
        /// Hides the maximized floating item.
        /// </summary>
        Minimize,
        /// <summary>
        /// Restores the specified floating <see cref="DockItemBase"/> from the maximized state 
        /// </summary>
        Restore,
        /// <summary>
        /// Expands the auto hidden dock item.
        /// </summary>
        Expand,
        /// <summary>
        /// Creates a horizontal document group that contains the specified document.
        /// </summary>
        NewHorizontalDocumentGroup,
        /// <summary>
        /// Creates a vertical document group that contains the specified document.
        /// </summary>
        NewVerticalDocumentGroup,
        /// <summary>
        /// Moves the specified document to the next document group.
        /// </summary>
        MoveToNextDocumentGroup,
        /// <summary>
        /// Moves the specified document to the previous document group.
        /// </summary>
        MoveToPreviousDocumentGroup
    }
}
