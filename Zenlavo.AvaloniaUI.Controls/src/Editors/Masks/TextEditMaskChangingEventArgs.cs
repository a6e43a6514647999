/*
 * Event data for a mask value change: carries the old and new values and a pending-changes flag,
 * and inherits the Cancel flag from CancelEventArgs for handlers to set.
 */
#nullable enable

using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {

    internal class TextEditMaskChangingEventArgs : CancelEventArgs {
        public object? OldValue { get; }
        public object? NewValue { get; }
        public bool PendingChanges { get; }

        internal TextEditMaskChangingEventArgs(object? oldValue, object? newValue, bool pendingChanges) {
            OldValue = oldValue;
            NewValue = newValue;
            PendingChanges = pendingChanges;
        }
    }
}
