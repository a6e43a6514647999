/*
 * Routed event data bound to BaseEditor.ValidateEvent, carrying the value being checked;
 * ErrorContent starts null and handlers can set it.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class ValidationEventArgs : RoutedEventArgs {
        public object ErrorContent { get; set; }
        public object Value { get; private set; }

        public ValidationEventArgs(object source, object value)
            : base(BaseEditor.ValidateEvent, source) {
            Value = value;
            ErrorContent = null;
        }
    }
}
