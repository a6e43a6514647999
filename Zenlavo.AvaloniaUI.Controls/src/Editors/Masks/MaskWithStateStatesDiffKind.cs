/*
 * Internal result of comparing two mask states: equal, a modification, or a selection difference.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum MaskWithStateStatesDiffKind {
        Equals, Modification, Selection
    }
}
