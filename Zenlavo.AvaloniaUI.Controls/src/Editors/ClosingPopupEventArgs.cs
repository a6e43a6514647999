using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// Cancel starts as false, so the popup closes unless a handler sets it to true.
    /// </summary>
    public class ClosingPopupEventArgs : ClosePopupEventArgs {
        //
        // Summary:
        //     Gets or sets a value indicating whether the event should processed as usual or
        //     canceled.
        //
        // Returns:
        //     true, in order to cancel the event and prevent the popup editor from being closed;
        //     otherwise, false.
        public bool Cancel { get; set; }

        public ClosingPopupEventArgs(RoutedEvent closeEvent, PopupCloseMode mode, object? value) : base(closeEvent, mode, value) {
        }
    }
}
