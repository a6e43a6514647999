/*
 * Defines the argument types for the tab control's events. Both drag types share a cancelable base
 * that carries the tab container and its item, and the completed drag also carries the old and new
 * indexes. The two click types are routed event args whose constructors bind them to
 * MxTabControl's close-button and new-button routed events.
 */
using System;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Reactive;

namespace Zenlavo.AvaloniaUI.Controls
{
    #region EventArgs
    /// <summary>
    /// Inherits Cancel from CancelEventArgs, so a handler can set it; the internal constructor lets
    /// only types in this assembly derive from it.
    /// </summary>
    public abstract class TabItemCancelEventArgs : System.ComponentModel.CancelEventArgs {
        internal TabItemCancelEventArgs(MxTabItem container, object item) { 
            Container = container;
            Item = item;
        }

        public object Item { get; }
        public MxTabItem Container { get; }
    }
    public class TabItemStartDraggingEventArgs : TabItemCancelEventArgs {
        public TabItemStartDraggingEventArgs(MxTabItem container, object item) : base(container, item) {
        }
    }
    public class TabItemCompleteDraggingEventArgs : TabItemCancelEventArgs {
        /// <summary>
        /// Both indexes are stored as given, with no check that they differ or are in range.
        /// </summary>
        public TabItemCompleteDraggingEventArgs(MxTabItem container, object item, int oldIndex, int newIndex) 
            : base(container, item) { 
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }
        public int OldIndex { get; }
        public int NewIndex { get; }
    }
    public class TabControlCloseButtonClickEventArgs : RoutedEventArgs {
        internal TabControlCloseButtonClickEventArgs(MxTabItem container, object item) 
            : base(MxTabControl.CloseButtonClickEvent) {
            Item = item;
            Container = container;
        }

        public object Item { get; }
        public MxTabItem Container { get; }
    }
    public class TabControlNewButtonClickEventArgs : RoutedEventArgs {
        internal TabControlNewButtonClickEventArgs() 
            : base(MxTabControl.NewButtonClickEvent) {
        }
    }
    #endregion


}
