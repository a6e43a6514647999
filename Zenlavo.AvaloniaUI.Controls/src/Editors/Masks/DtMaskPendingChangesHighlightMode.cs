/*
 * How pending changes are marked in the text: parentheses, brackets or not at all.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum DtMaskPendingChangesHighlightMode {
        Parenthesis, Brackets, None
    }
}
