/*
 * Routed event data that adds no members; its internal constructor takes the routed event and
 * source, so only this assembly creates it.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
	public sealed class EndSerializationEventArgs : RoutedEventArgs {
		internal EndSerializationEventArgs(RoutedEvent routedEvent, Interactive source) : base(routedEvent, source) {
		}
	}
}
