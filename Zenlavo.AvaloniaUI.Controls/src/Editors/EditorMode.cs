namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// How an editor shows its in-place box. Standalone is first, so it is the default value.
    /// </summary>
    public enum EditorMode {
        /// <summary>
        /// Specifies that the editor displays its value within a dedicated editor control. The in-place editor box is displayed at all times.
        /// </summary>
        Standalone,
        /// <summary>
        /// Specifies that the editor displays its value within a dedicated editor control only when it is focused. The in-place editor box disappears when the mouse leaves it, or the editor loses focus.
        /// </summary>
        InplaceActive,
        /// <summary>
        /// Specifies that the editor displays its value within a dedicated editor control only when the mouse is over it, and regardless of whether the editor is focused. The in-place editor box disappears when the mouse leaves it, or the editor loses focus.
        /// </summary>
        InplaceInactive,
        /// <summary>The name PopupEditor uses for Standalone.</summary>
        Editor = Standalone,
        /// <summary>The name the in-place editing code uses for InplaceActive.</summary>
        Active = InplaceActive,
        /// <summary>The name the in-place editing code uses for InplaceInactive.</summary>
        Passive = InplaceInactive
    }
}
