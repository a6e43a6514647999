/*
 * Internal caret behaviour setting for date-time masks; Auto is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum DtMaskCaretMode {
        Auto, Manual, Advancing
    }
}
