/*
 * Routed event arguments that carry a Cancel flag, false by default, which a handler can set while
 * the event routes.
 */
using Avalonia.Interactivity;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    public class OpeningPopupEventArgs : RoutedEventArgs
    {
        [DefaultValue(false)]
        public bool Cancel { get; set; }

        public OpeningPopupEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }
    }
}
