/*
 * Defines two event-argument types: a routed one built from a given routed event and source, and a
 * plain one that carries a SerializablePropertyInfo for creating a collection item.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Avalonia.Data;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    // event args
    public sealed class EndSerializationEventArgs : RoutedEventArgs {
        internal EndSerializationEventArgs(RoutedEvent routedEvent, Interactive source)
            : base(routedEvent, source) {
        }
    }

    public sealed class CreateCollectionItemEventArgs : EventArgs {
        /// <summary>
        /// Set only by the internal constructor, so handlers can read the property info but not
        /// replace it.
        /// </summary>
        public SerializablePropertyInfo PropertyInfo { get; private set; }

        internal CreateCollectionItemEventArgs(SerializablePropertyInfo propertyInfo) {
            this.PropertyInfo = propertyInfo;
        }
    }
}
