/*
 * Internal list of date and time value types a mask can target; DateTime is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum DtMaskKind {
        DateTime, DateOnly, TimeOnly, DateTimeOffset
    }
}
