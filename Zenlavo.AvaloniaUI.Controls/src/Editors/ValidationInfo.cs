/*
 * Describes a validation result as error content plus an optional exception. The constructors
 * chain, so the parameterless one yields null content and a null exception.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class ValidationInfo {
        public ValidationInfo(object errorContent)
            : this(errorContent, null) {
        }

        public ValidationInfo(object errorContent, Exception exception) {
            ErrorContent = errorContent;
            Exception = exception;
        }

        public ValidationInfo()
            : this(null) {
        }

        public object ErrorContent { get; private set; }
        public Exception Exception { get; private set; }
    }
}
