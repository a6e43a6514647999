using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// Event data for a dropdown popup that has closed. The setters are internal, so handlers can
    /// read the close mode and value, but only this assembly assigns them.
    /// </summary>
    public class ClosePopupEventArgs : RoutedEventArgs {
        //
        // Summary:
        //     Gets the mode in which the dropdown editor popup is closed.
        //
        // Returns:
        //     An Zenlavo.Avalonia.Controls.Editors.PopupCloseMode value specifying the mode in
        //     which the popup is closed.
        public PopupCloseMode CloseMode { get; internal set; }
        //
        // Summary:
        //     Gets the current editor's value.
        //
        // Returns:
        //     An object representing the editor’s value.
        public object? EditorValue { get; internal set; }

        /// <summary>
        /// Stores the routed event on the args so they can be raised directly for that event. The
        /// value may be null.
        /// </summary>
        public ClosePopupEventArgs(RoutedEvent closeEvent, PopupCloseMode mode, object? value) {
            RoutedEvent = closeEvent;
            CloseMode = mode;
            EditorValue = value;
        }
    }
}
