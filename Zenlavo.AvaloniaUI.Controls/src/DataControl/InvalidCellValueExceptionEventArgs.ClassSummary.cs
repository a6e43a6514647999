/*
 * Event data for a cell value that failed, carrying the value and its exception; only ErrorContent
 * can be replaced by a handler.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class InvalidCellValueExceptionEventArgs : EventArgs {
        public InvalidCellValueExceptionEventArgs(object value, Exception exception, object errorContent) {
            Value = value;
            Exception = exception;
            ErrorContent = errorContent;
        }
        public object Value { get; private set; }
        public Exception Exception { get; private set; }
        public object ErrorContent { get; set; }
    }
}
