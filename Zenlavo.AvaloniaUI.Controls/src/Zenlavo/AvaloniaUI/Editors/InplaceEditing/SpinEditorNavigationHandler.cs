/*
 * Claims only Ctrl+Up and Ctrl+Down; the exact modifier comparison rejects combinations such as
 * Ctrl+Shift+Up.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Editors.Navigation.NavigationHandlers;
using Zenlavo.ExtensionMethods.NotNullableReferenceType;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing;

public class SpinEditorNavigationHandler : IInplaceEditorNavigationHandler {
  public bool NeedsKey(InputElement element, KeyEventArgs e) =>
    e.KeyModifiers == KeyModifiers.Control && e.Key is Key.Up or Key.Down;
}
