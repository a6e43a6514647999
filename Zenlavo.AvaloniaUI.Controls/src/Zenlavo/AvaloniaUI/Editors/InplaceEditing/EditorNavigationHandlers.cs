/*
 * Keeps a static registry that maps an exact control type to one shared navigation handler
 * instance. The static constructor fills it for the built-in editors and grids, and
 * RegisterHandler can extend it. GetHandler looks a type up without walking its base types.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {

	public class EditorNavigationHandlers {
		static Dictionary<Type, IInplaceEditorNavigationHandler> Handlers { get; } = new Dictionary<Type, IInplaceEditorNavigationHandler>();
		/// <summary>
		/// A repeated registration replaces the earlier handler. Each call creates its own
		/// instance, so DateEditor, PopupColorEditor and PopupEditor get separate
		/// PopupEditorNavigationHandler objects.
		/// </summary>
		static EditorNavigationHandlers() {
			RegisterHandler<Avalonia.Controls.TextBox, TextBoxNavigationHandler>();
			RegisterHandler<DateEditor, PopupEditorNavigationHandler>();
			RegisterHandler<PopupColorEditor, PopupEditorNavigationHandler>();
			RegisterHandler<PopupEditor, PopupEditorNavigationHandler>();
			RegisterHandler<ComboBoxEditor, ComboBoxEditorNavigationHandler>();
			RegisterHandler<SpinEditor, SpinEditorNavigationHandler>();
			RegisterHandler<MemoEditor, MemoEditorNavigationHandler>();
			RegisterHandler<Zenlavo.AvaloniaUI.Controls.DataGrid.DataGridControl, DataGridNavigationHandler>();
			RegisterHandler<TreeListControl, DataGridNavigationHandler>();
			RegisterHandler<TreeViewControl, DataGridNavigationHandler>();
		}
		public static void RegisterHandler<TControl, THandler>()
			where TControl : InputElement
			where THandler : IInplaceEditorNavigationHandler {
			// THandler needs a public parameterless constructor; otherwise
			// Activator.CreateInstance throws at registration.
			Handlers[typeof(TControl)] = (IInplaceEditorNavigationHandler)Activator.CreateInstance(typeof(THandler));
		}
		/// <summary>
		/// Matches the exact runtime type only, so a subclass of a registered editor gets null
		/// unless it is registered itself.
		/// </summary>
		internal static IInplaceEditorNavigationHandler GetHandler(Type editorType) {
			if(Handlers.TryGetValue(editorType, out var handler)) {
				return handler;
			}
			return default;
		}
	}

}
