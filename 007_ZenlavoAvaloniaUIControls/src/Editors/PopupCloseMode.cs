namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// Whether closing a popup keeps or discards the value edited in it.
    /// </summary>
    public enum PopupCloseMode {
        Apply, Cancel
    }
}
