/*
 * Extends popup-editor key handling so that a memo editor claims every key while its popup is
 * open.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
	public class MemoEditorNavigationHandler : PopupEditorNavigationHandler {
		public override bool NeedsKey(InputElement element, KeyEventArgs e) {
			if(base.NeedsKey(element, e)) {
				return true;
			}
			var memoEditor = (MemoEditor)element;
			return memoEditor.IsPopupOpen;
		}
	}
}
