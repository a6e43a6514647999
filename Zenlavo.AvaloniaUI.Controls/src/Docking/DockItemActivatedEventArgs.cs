/*
 * Event-argument types for dock item events. Activation args carry the previously active item and
 * the newly active one. DockItemEventArgs is a routed-event args type holding one item, and the
 * other types extend it. The operation args add the DockOperation, and the starting variant adds a
 * Cancel flag that handlers can set. The float-drag args cover the start, the end and an internal
 * in-progress case. Several constructors are internal, so only library code can create those
 * instances.
 */
using System;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class DockItemActivatedEventArgs : EventArgs {
        internal DockItemActivatedEventArgs(DockItemBase oldItem, DockItemBase newItem) {
            OldItem = oldItem;
            NewItem = newItem;
        }
        public DockItemBase OldItem { get; }
        public DockItemBase NewItem { get; }
    }
    public class DockItemEventArgs : RoutedEventArgs {
        internal DockItemEventArgs(DockItemBase item) {
            Item = item;
        }
        public DockItemBase Item { get; }
    }

    public abstract class DockOperationBaseEventArgs : DockItemEventArgs {
        internal DockOperationBaseEventArgs(DockOperation operation, DockItemBase item) : base(item) {
            DockOperation = operation;
        }

        public DockOperation DockOperation { get; }
    }
    public class DockOperationStartingEventArgs : DockOperationBaseEventArgs {
        internal DockOperationStartingEventArgs(DockOperation operation, DockItemBase item) : base(operation, item) { }

        public bool Cancel { get; set; }
    }
    public class DockOperationCompletedEventArgs : DockOperationBaseEventArgs {
        internal DockOperationCompletedEventArgs(DockOperation operation, DockItemBase item) : base(operation, item) { }
    }
    public class DockItemStartFloatDraggingEventArgs : DockItemEventArgs {
        public DockItemStartFloatDraggingEventArgs(DockItemBase item) : base(item) {
        }
    }
    public class DockItemEndFloatDraggingEventArgs : DockItemEventArgs {
        public DockItemEndFloatDraggingEventArgs(DockItemBase item) : base(item) {
        }
    }
    class DockItemFloatDraggingEventArgs : DockItemEventArgs {
        public DockItemFloatDraggingEventArgs(DockItemBase item) : base(item) {
        }
        /// <summary>
        /// This starts null and can be assigned only inside the assembly, after construction.
        /// </summary>
        public DockItemBase TargetItem { get; internal set; }
    }
}
