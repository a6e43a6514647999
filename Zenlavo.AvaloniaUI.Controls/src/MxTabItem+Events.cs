/*
 * Cancellable event arguments for dragging a tab item. An abstract base holds the tab container
 * and its item, and two subclasses mark the start and the completion of a drag. The completion
 * type also records the old and new positions. Handlers can veto through the inherited Cancel
 * flag.
 */
using System.ComponentModel;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Because the constructor is internal, no code outside this assembly can derive further
    /// subclasses.
    /// </summary>
    public abstract class TabItemCancelEventArgs : CancelEventArgs {
        internal TabItemCancelEventArgs(MxTabItem container, object item) {
            Container = container;
            Item = item;
        }
        public object Item { get; }
        public MxTabItem Container { get; }
    }

    public class TabItemStartDraggingEventArgs : TabItemCancelEventArgs {
        public TabItemStartDraggingEventArgs(MxTabItem container, object item)
            : base(container, item) {
        }
    }

    public class TabItemCompleteDraggingEventArgs : TabItemCancelEventArgs {
        public TabItemCompleteDraggingEventArgs(MxTabItem container, object item, int oldIndex, int newIndex)
            : base(container, item) {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }
        /// <summary>
        /// Both indexes are stored exactly as given; nothing here checks their range or that they
        /// differ.
        /// </summary>
        public int OldIndex { get; }
        public int NewIndex { get; }
    }
}
