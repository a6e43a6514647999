/*
 * Simple or toggle behaviour for an editor button; Simple is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum ButtonKind {
        Simple,
        Toggle
    }
}
