/*
 * Maps a button-set choice to the results its buttons produce, in the order they are listed, so
 * each button can be matched to one result.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls {
    static class MessageBoxExtensions {
        /// <summary>
        /// Each case builds a new array; for example, YesNoCancel yields three results, with Yes at
        /// index 0 and Cancel at index 2.
        /// </summary>
        public static MessageBoxResult[] ToMessageBoxResult(this MessageBoxButtons buttons) {
            switch (buttons) {
                case MessageBoxButtons.Ok:
                    return [MessageBoxResult.Ok];
                case MessageBoxButtons.OkCancel:
                    return [MessageBoxResult.Ok, MessageBoxResult.Cancel];
                case MessageBoxButtons.YesNoCancel:
                    return [
                        MessageBoxResult.Yes,
                        MessageBoxResult.No,
                        MessageBoxResult.Cancel
                    ];
                case MessageBoxButtons.YesNo:
                    return [
                        MessageBoxResult.Yes,
                        MessageBoxResult.No
                    ];
                case MessageBoxButtons.AbortRetryIgnore:
                    return [
                        MessageBoxResult.Abort,
                        MessageBoxResult.Retry,
                        MessageBoxResult.Ignore
                    ];
                case MessageBoxButtons.RetryCancel:
                    return [
                        MessageBoxResult.Retry,
                        MessageBoxResult.Cancel
                    ];
            }
            // Any value not named in a case, such as an int cast to the enum, gets an empty array
            // here instead of an exception.
            return Array.Empty<MessageBoxResult>();
        }
    }
}
