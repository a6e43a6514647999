namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// An enumeration whose members specify a split container panel to collapse.
    /// </summary>
    public enum SplitContainerControlCollapsePanel {
        /// <summary>
        /// Neither split container panel is collapsed.
        /// </summary>
        None,
        /// <summary>
        /// The first panel is collapsed.
        /// </summary>
        Panel1,
        /// <summary>
        /// The second panel is collapsed.
        /// </summary>
        Panel2,
    }
}
