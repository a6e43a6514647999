/*
 * Extends popup-editor key handling so the in-place combo box editor also claims Ctrl+Up and
 * Ctrl+Down.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public class ComboBoxEditorNavigationHandler : PopupEditorNavigationHandler {
        public override bool NeedsKey(InputElement element, KeyEventArgs e) {
            if(base.NeedsKey(element, e)) return true;
            // Other keys the base does not claim stay with the owner.
            return e.KeyModifiers.HasFlag(KeyModifiers.Control) && (e.Key == Key.Up || e.Key == Key.Down);
        }
    }
}
