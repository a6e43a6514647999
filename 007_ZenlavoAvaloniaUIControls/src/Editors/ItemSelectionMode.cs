namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// Whether one item or several can be selected at a time.
    /// </summary>
    public enum ItemSelectionMode {
        Single, Multiple
    }
}
