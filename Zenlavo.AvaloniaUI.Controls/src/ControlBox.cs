using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// Marks an element (and, being inherited, everything inside it) as a control box: caption
	/// buttons, context menus and the like, whose clicks must not activate the pane beneath.
	/// </summary>
	public static class ControlBox {
		public static readonly AttachedProperty<bool> IsControlBoxProperty =
			AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsControlBox", typeof(ControlBox), false, true);

		public static bool GetIsControlBox(AvaloniaObject element) => element.GetValue(IsControlBoxProperty);
		public static void SetIsControlBox(AvaloniaObject element, bool value) => element.SetValue(IsControlBoxProperty, value);
	}
}
