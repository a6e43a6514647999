/*
 * Runs a stored action once on Dispose; Empty does nothing.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    class Unsubscriber : IDisposable {
        Action disposeAction;

        public Unsubscriber(Action disposeAction) {
            this.disposeAction = disposeAction;
        }

        Unsubscriber() { }
        public static IDisposable Empty { get; } = new Unsubscriber();

        public void Dispose() {
            this.disposeAction?.Invoke();
            // Clearing the action makes repeated Dispose calls run nothing.
            this.disposeAction = null;
        }
    }
}
