/*
 * Keeps a process-wide registry that pairs each editor type with its settings type. It builds
 * either one from the other.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using System;
	using System.Collections.Generic;

	public class EditorPropertiesProvider {
		/// <summary>
		/// Created and filled with the built-in pairs by the static constructor, before any use of
		/// the class.
		/// </summary>
		public static EditorPropertiesProvider Default { get; private set; }

		/// <summary>
		/// RegisterEditors must run after Default is assigned, because it fills the dictionaries of
		/// that instance.
		/// </summary>
		static EditorPropertiesProvider() {
			Default = new EditorPropertiesProvider();
			Default.RegisterEditors();
		}
		void RegisterEditors() {
			// Both dictionaries must exist before RegisterEditor is called, or each registration
			// is silently ignored.
			createEditor = [];
			createEditorProperties = [];
			RegisterEditor(typeof(TextEditor), typeof(TextEditorProperties), () => new TextEditor(), () => new TextEditorProperties());
			RegisterEditor(typeof(ComboBoxEditor), typeof(ComboBoxEditorProperties), () => new ComboBoxEditor(), () => new ComboBoxEditorProperties());
			RegisterEditor(typeof(CheckEditor), typeof(CheckEditorProperties), () => new CheckEditor(), () => new CheckEditorProperties());
			RegisterEditor(typeof(SpinEditor), typeof(SpinEditorProperties), () => new SpinEditor(), () => new SpinEditorProperties());
			RegisterEditor(typeof(ButtonEditor), typeof(ButtonEditorProperties), () => new ButtonEditor(), () => new ButtonEditorProperties());
			RegisterEditor(typeof(SegmentedEditor), typeof(SegmentedEditorProperties), () => new SegmentedEditor(), () => new SegmentedEditorProperties());
			RegisterEditor(typeof(PopupEditor), typeof(PopupEditorProperties), () => new PopupEditor(), () => new PopupEditorProperties());
			RegisterEditor(typeof(PopupColorEditor), typeof(PopupColorEditorProperties), () => new PopupColorEditor(), () => new PopupColorEditorProperties());
			RegisterEditor(typeof(HyperlinkEditor), typeof(HyperlinkEditorProperties), () => new HyperlinkEditor(), () => new HyperlinkEditorProperties());
			RegisterEditor(typeof(DateEditor), typeof(DateEditorProperties), () => new DateEditor(), () => new DateEditorProperties());
			RegisterEditor(typeof(MemoEditor), typeof(MemoEditorProperties), () => new MemoEditor(), () => new MemoEditorProperties());
		}
		
		Dictionary<Type, Func<IBaseEditor>> createEditor;
		Dictionary<Type, Func<BaseEditorProperties>> createEditorProperties;

		public void RegisterEditor(Type editor, Type editorProperties,
			Func<IBaseEditor> createEditorFunc, Func<BaseEditorProperties> createEditorPropertiesFunc) {
			if(createEditor == null || createEditorProperties == null)
				return;
			// The editor factory is keyed by the settings type and the settings factory by the
			// editor type. Registering the same type again replaces the earlier factory.
			createEditor[editorProperties] = createEditorFunc;
			createEditorProperties[editor] = createEditorPropertiesFunc;
		}
		/// <summary>
		/// Throws for a type that does not derive from BaseEditorProperties, and returns null when
		/// nothing is registered for it or its base types.
		/// </summary>
		public IBaseEditor CreateEditor(Type editorSettings) {
			if(!editorSettings.IsSubclassOf(typeof(BaseEditorProperties)))
				throw new ArgumentException("Wrong base class supplied", "editorSettings");
			if(CreateEditorCore(editorSettings, out  IBaseEditor result))
				return result;
			return null;
		}
		bool CreateEditorCore(Type editorProperties, out IBaseEditor editor) {
			editor = null;
			if(createEditor == null)
				return false;
			Func<IBaseEditor> createMethod = null;
			// Walks up the base types, so a settings type derived from, for example,
			// TextEditorProperties with no entry of its own gets a TextEditor.
			while (editorProperties != null) {
				if (createEditor.TryGetValue(editorProperties, out createMethod)) {
					editor = createMethod();
					return true;
				}
				editorProperties = editorProperties.BaseType;
			}
			return false;
		}
		/// <summary>
		/// Throws for null or for a type that does not derive from BaseEditor. Otherwise it walks
		/// the editor's base types the same way and returns null if none is registered.
		/// </summary>
		public BaseEditorProperties CreateEditorProperties(Type editor) {
			if(editor == null || !editor.IsSubclassOf(typeof(BaseEditor)))
				throw new ArgumentException("Incorrect Base class", "editor");
			if(createEditorProperties == null)
				return null;
			Func<BaseEditorProperties> createMethod = null;
			while (editor != null) {
				if (createEditorProperties.TryGetValue(editor, out createMethod)) {
					return createMethod();
				}
				editor = editor.BaseType;
			}
			return null;
		}
	}
}
