/*
 * Carries a rejected cell value and its exception. ErrorContent is the only property with a public
 * setter, so handlers can replace it.
 */
using Avalonia.Input;
using System;
using System.Reactive;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class InvalidCellValueExceptionEventArgs : EventArgs {
        public InvalidCellValueExceptionEventArgs(object value, Exception exception, object errorContent) {
            this.Value = value;
            this.Exception = exception;
            this.ErrorContent = errorContent;
        }
        public object Value { get; private set; }
        public Exception Exception { get; private set; }
        public object ErrorContent { get; set; }
    }
}
