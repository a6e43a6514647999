/*
 * Internal month adjustment choices for invalid dates; NextMonth is value 0, the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum DtMaskInvalidDateMonthAdjustmentRule {
        NextMonth, PrevMonth, January
    }
}
