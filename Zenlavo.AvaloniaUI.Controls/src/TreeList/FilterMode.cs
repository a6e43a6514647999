namespace Zenlavo.AvaloniaUI.Controls.TreeList
{
    /// <summary>
    /// Which nodes stay visible when a tree list is filtered.
    /// </summary>
    public enum FilterMode {
        /// <summary>
        /// Only matching nodes are displayed.
        /// </summary>
        ShowMatches,
        /// <summary>
        /// Matching nodes with all their ancestor nodes are displayed (this is the default value).
        /// </summary>
        ShowMatchesWithAncestors,
        /// <summary>
        /// Branches that contain matching nodes are shown. In each such branch, all matching nodes with
        /// their ancestors are displayed. Please note that ancestor nodes that do not meet filter criteria
        /// are displayed in an inactive (disabled) state. See the example in the User Guide to learn how
        /// different modes will affect the displayed nodes.
        /// </summary>
        ShowBranchesWithMatches
    }
}
