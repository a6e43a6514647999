/*
 * Footer button set for a popup: none, OK and Cancel, or Close.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum PopupFooterButtons {
        None,
        OkCancel,
        Close
    }
}
