using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.InvalidRowValueException: the value that could not be set, the
    /// exception, and the error content shown for it, which a handler may replace.
    /// </summary>
    public class InvalidRowValueExceptionEventArgs : EventArgs {
        public InvalidRowValueExceptionEventArgs(object? value, Exception exception, object? errorContent) {
            this.Value = value;
            this.Exception = exception;
            this.ErrorContent = errorContent;
        }
        public object? Value { get; }
        public Exception Exception { get; }
        public object? ErrorContent { get; set; }
    }
}
