/*
 * Decides which keys a TextBox in-place editor keeps: Enter when it accepts returns and Ctrl is
 * not held, and horizontal caret keys while the caret or selection can still move.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Editors.Navigation.NavigationHandlers;
using Zenlavo.ExtensionMethods.NotNullableReferenceType;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing;

public class TextBoxNavigationHandler : IInplaceEditorNavigationHandler {
  public bool NeedsKey(InputElement element, KeyEventArgs e) {
    var textBox = (TextBox)element;
    if (e.Key == Key.Enter && e.KeyModifiers != KeyModifiers.Control && textBox.AcceptsReturn)
      return true;

    if (e.Key is Key.Right or Key.End) {
      if (e.KeyModifiers.HasFlag(KeyModifiers.Shift))
        return true;

      var selectionStart = textBox.CaretIndex;
      // With a selection, the key is kept unless the whole text is selected and Ctrl is not held.
      if (textBox.SelectionStart != textBox.SelectionEnd)
        return textBox.SelectedText != textBox.Text || e.KeyModifiers.HasFlag(KeyModifiers.Control);
      // For text "abc" with the caret at 3, Right returns false.
      return selectionStart < textBox.Text.Length;
    }

    if (e.Key is Key.Left or Key.Home) {
      if (e.KeyModifiers.HasFlag(KeyModifiers.Shift))
        return true;

      var caretIndex = textBox.CaretIndex;
      if (textBox.SelectionStart != textBox.SelectionEnd)
        return textBox.SelectedText != textBox.Text || e.KeyModifiers.HasFlag(KeyModifiers.Control);

      return caretIndex > 0;
    }

    return false;
  }
}
