/*
 * Adds Ctrl+Up and Ctrl+Down to the keys the popup editor handler already claims, checking the
 * base handler first.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Editors.Navigation;
using Zenlavo.AvaloniaUI.Editors.Navigation.NavigationHandlers;
using Zenlavo.ExtensionMethods.NotNullableReferenceType;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing;

public class ComboBoxEditorNavigationHandler : PopupEditorNavigationHandler {
  public override bool NeedsKey(InputElement element, KeyEventArgs e) {
    if (base.NeedsKey(element, e))
      return true;

    // HasFlag also accepts extra modifiers, so Ctrl+Shift+Up matches as well.
    return e.KeyModifiers.HasFlag(KeyModifiers.Control) && e.Key is Key.Up or Key.Down;
  }
}
