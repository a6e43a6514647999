namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// An enumeration whose members specify how validation errors and warnings are displayed.
    /// </summary>
    public enum EditorErrorShowMode {
        /// <summary>
        /// A validation error (or warning) is displayed along with an error icon inside the editor. This is the default value.
        /// </summary>
        Inplace,
        /// <summary>
        /// A validation error (or warning) is displayed within a popup hint. Please note that errors of the Warning severity are displayed within inline editors only.
        /// </summary>
        Full,
        /// <summary>
        /// The name the editors use for Inplace: the error shows as an icon whose tooltip holds the text.
        /// </summary>
        Tooltip = Inplace
    }
}
