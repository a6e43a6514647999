/*
 * Decides which keys a popup editor keeps: while its popup is open, arrows, Enter, Escape, Home,
 * End and the page keys; otherwise only Ctrl+Down.
 */
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
	public class PopupEditorNavigationHandler : IInplaceEditorNavigationHandler {
		public virtual bool NeedsKey(InputElement element, KeyEventArgs e) {
			// Any element that is not a PopupEditor makes this cast throw.
			var popupEditor = (PopupEditor)element;
			if(popupEditor.IsPopupOpen) {
				return e.Key == Key.Up ||
				e.Key == Key.Down ||
				e.Key == Key.Left ||
				e.Key == Key.Right ||
				e.Key == Key.Enter ||
				e.Key == Key.Escape ||
				e.Key == Key.Home ||
				e.Key == Key.End ||
				e.Key == Key.PageUp ||
				e.Key == Key.PageDown;
			}
			return e.KeyModifiers.HasFlag(KeyModifiers.Control) && e.Key == Key.Down;
		}
	}
}
