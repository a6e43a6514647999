/*
 * Argument types for MxTabControl's routed events; each constructor ties its instance to the
 * matching event field, and only this assembly can create them.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls {
    public class TabControlCloseButtonClickEventArgs : RoutedEventArgs {
        /// <summary>
        /// Container is the tab item whose close button was clicked, and Item is the object that
        /// tab shows.
        /// </summary>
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
}
