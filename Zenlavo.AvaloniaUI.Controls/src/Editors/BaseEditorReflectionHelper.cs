/*
 * Looks up a public instance property by name through reflection. An empty name, a null source or
 * a missing property gives null instead of throwing.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using System.Reflection;

	public static class BaseEditorReflectionHelper {
		internal static object GetPropertyValue(this object source, string propertyName) {
			if(string.IsNullOrEmpty(propertyName))
				return null;
			var propertyInfo = GetPropertyInfo(source, propertyName);
			return propertyInfo?.GetValue(source, null);
		}
		internal static PropertyInfo GetPropertyInfo(this object source, string propertyName) {
			if(string.IsNullOrEmpty(propertyName))
				return null;
			return source?.GetType().GetProperty(propertyName);
		}
	}
}
