/*
 * Converts a raw input value into a target type and reports success instead of throwing.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using System;
	using Avalonia.Controls.Primitives;
	using Avalonia.Media;
	using Zenlavo.AvaloniaUI.Controls.Common;

	static class EditorValueConverter {
		internal static bool TryParse(object source, Type editorType, out object parsedValue) {
			string invalidMessage = string.Empty;
			// Any error message is thrown away.
			return TryParse(source, editorType, out parsedValue, ref invalidMessage);
		}
		internal static bool TryParse(object source, Type editorType, out object parsedValue, ref string invalidMessage) {
			bool parseResult = true;
			parsedValue = null;
			// With no target type, the source is passed through unchanged and counts as success.
			if(editorType == null) {
				parsedValue = source;
				return parseResult;
			}
			if(editorType == typeof(Color)) {
				// Only string input goes through Color.TryParse. Other input for Color falls
				// through to Convert.ChangeType.
				if(source is string sourceString) {
					parseResult = Color.TryParse(sourceString, out var color);
					if(parseResult)
						parsedValue = color;
					return parseResult;
				}
			}
			try {
				// A failed conversion leaves parsedValue null and puts the exception's message
				// into invalidMessage.
				parsedValue = Convert.ChangeType(source, editorType);
			} catch(Exception ex) {
				invalidMessage = ExceptionHelper.GetErrorMessage(ex);
				parseResult = false;
			}
			return parseResult;
		}
	}
}
