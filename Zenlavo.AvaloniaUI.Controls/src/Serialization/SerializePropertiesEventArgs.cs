/*
 * Routed event arguments that event handlers use to register which properties of the source
 * control get serialized, each paired with a visibility. Registrations by name go into Properties.
 * Registrations by Avalonia or direct property are turned into descriptors bound to the source's
 * concrete type and go into Descriptors. The code that raises the event reads both lists
 * afterward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Utils;


namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    public sealed class SerializePropertiesEventArgs : RoutedEventArgs {
        const string DuplicateSerializationPropertiesFound = "Duplicate serialization properties found";

        readonly Type componentType;
        internal List<Tuple<string, SerializationVisibility>> Properties { get; } = [];
        internal List<Tuple<PropertyDescriptor, SerializationVisibility>> Descriptors { get; } = [];
        internal SerializePropertiesEventArgs(RoutedEvent routedEvent, Interactive source) : base(routedEvent, source) {
            // The runtime type is captured once, so every descriptor created later describes the
            // property as seen on the actual control class.
            componentType = source.GetType();
            OriginalSource = source;
        }
        public object OriginalSource { get; }
        public void AddSerializableProperty(string propertyName, SerializationVisibility serializationVisibility = SerializationVisibility.Visible) {
            var item = new Tuple<string, SerializationVisibility>(propertyName, serializationVisibility);
            // Tuple equality compares both items, so the same name with the same visibility is
            // skipped, while the same name with a different visibility adds a second entry.
            if(Properties.Contains(item))
                return;
            Properties.Add(item);
        }
        public void AddSerializableProperty(AvaloniaProperty property, SerializationVisibility serializationVisibility = SerializationVisibility.Visible)
            => AddSerializableProperty(AvaloniaPropertyDescriptor.FromProperty(property, componentType), serializationVisibility);
        public void AddSerializableProperty<TOwner, TValue>(DirectProperty<TOwner, TValue> property, SerializationVisibility serializationVisibility = SerializationVisibility.Visible) where TOwner : AvaloniaObject
            => AddSerializableProperty(AvaloniaPropertyDescriptor.FromProperty<TOwner, TValue>(property, componentType), serializationVisibility);
        void AddSerializableProperty(AvaloniaPropertyDescriptor descriptor, SerializationVisibility serializationVisibility) {
            var item = new Tuple<PropertyDescriptor, SerializationVisibility>(descriptor, serializationVisibility);
            // Whether two descriptors for one property count as duplicates depends on the
            // descriptor's own Equals, since Tuple compares its items with it.
            if(Descriptors.Contains(item))
                return;
            Descriptors.Add(item);
        }
    }
}
