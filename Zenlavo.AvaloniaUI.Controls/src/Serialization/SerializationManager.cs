/*
 * Public entry point for saving and restoring control state. It declares the SerializationId
 * attached property that marks which visuals become separate records, along with the direct routed
 * events that objects receive while being processed. Its static Serialize and Deserialize methods
 * pick a format-specific serializer from the settings and delegate to it.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    public class SerializationManager {
        public static readonly AttachedProperty<bool> AllowSerializationProperty =
            AvaloniaProperty.RegisterAttached<SerializationManager, AvaloniaObject, bool>("AllowSerialization", true);
        /// <summary>
        /// Visuals with a non-empty value become separate top-level records; when it is unset, a
        /// visual's Name stands in as the record name.
        /// </summary>
        public static readonly AttachedProperty<string> SerializationIdProperty = AvaloniaProperty.RegisterAttached<SerializationManager, AvaloniaObject, string>("SerializationId", default(string)!);
        /// <summary>
        /// Direct routing means each event is raised only on the object being processed and never
        /// reaches its parents.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> StartSerializingEvent = RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("StartSerializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> StartDeserializingEvent = RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("StartDeserializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> EndSerializingEvent = RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("EndSerializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> EndDeserializingEvent = RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("EndDeserializing", RoutingStrategies.Direct);
        /// <summary>
        /// Handlers fill the event arguments with property names and visibilities, or with
        /// descriptors, to choose which properties an Interactive object stores.
        /// </summary>
        public static readonly RoutedEvent<SerializePropertiesEventArgs> SerializePropertiesEvent = RoutedEvent.Register<AvaloniaObject, SerializePropertiesEventArgs>("SerializeProperties", RoutingStrategies.Direct);
        /// <summary>
        /// An unset id returns null, which the serializers treat the same as an empty string.
        /// </summary>
        public static string? GetSerializationId(AvaloniaObject aObject) {
            return aObject.GetValue(SerializationIdProperty);
        }
        public static void SetSerializationId(AvaloniaObject aObject, string? value) {
            aObject.SetValue(SerializationIdProperty, value);
        }
        public static void Deserialize(object aObject, Stream stream, SerializationSettings settings) {
            var serializer = CreateSerializer(settings);
            serializer.Deserialize(aObject, stream, settings);
        }
        public static void Deserialize(object aObject, Stream stream) {
            Deserialize(aObject, stream, SerializationSettings.Default);
        }
        public static void Serialize(object aObject, Stream stream, string name, SerializationSettings settings) {
            var serializer = CreateSerializer(settings);
            serializer.Serialize(aObject, stream, name, settings);
        }
        public static void Serialize(object aObject, Stream stream, string name) {
            Serialize(aObject, stream, name, SerializationSettings.Default);
        }
        /// <summary>
        /// A new serializer is created on every call; any mode other than Xml or Json throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static ISerializer CreateSerializer(SerializationSettings settings) {
            return settings.Mode switch {
                SerializationMode.Xml => new MxXmlSerializer(),
                SerializationMode.Json => new MxJsonSerializer(),
                _ => throw new ArgumentOutOfRangeException("Mode"),
            };
        }
    }
    public class SerializationSettings {
        /// <summary>
        /// Shared instance used by the overloads that take no settings; its Mode is the enum's
        /// default value.
        /// </summary>
        internal static readonly SerializationSettings Default = new SerializationSettings();
        public SerializationMode Mode { get; set; }
    }
}
