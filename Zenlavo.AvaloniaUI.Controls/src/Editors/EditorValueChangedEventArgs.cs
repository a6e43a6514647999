/*
 * Carries the old and new value of an editor's value change as routed-event data. The two-argument
 * constructor ties it to BaseEditor.EditorValueChangedEvent.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
	using Avalonia.Interactivity;

	public class EditorValueChangedEventArgs : RoutedEventArgs {
		public EditorValueChangedEventArgs(object oldValue, object newValue) : this(oldValue, newValue, BaseEditor.EditorValueChangedEvent) { }
		public EditorValueChangedEventArgs(object oldValue, object newValue, RoutedEvent routedEvent)
		: base(routedEvent) {
			NewValue = newValue;
			OldValue = oldValue;
		}
		/// <summary>
		/// Both values can be set only through the constructors.
		/// </summary>
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
	}
}
