/*
 * Wraps MxSerializer output in a Workspace root element carrying version, application and name
 * attributes, and reads it back by finding that root. It also defines the SerializationId attached
 * property that marks which visuals are saved, and the direct routed events MxSerializer raises
 * around each pass and to gather property lists.
 */
namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    using Avalonia;
    using Avalonia.Interactivity;
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;

    public class SerializationHelper {
        private const string RootElementName = "Workspace";
        private const string ApplicationDefaultValue = "MxSerializer";
        private const string VersionDefaultValue = "0.1";

        private const string VersionAttribute = "Version";
        private const string ApplicationAttribute = "Application";
        private const string NameAttribute = "Name";

        /// <summary>
        /// Defaults to true and is not inherited by child elements.
        /// </summary>
        public static readonly AttachedProperty<bool> AllowSerializationProperty = AvaloniaProperty.RegisterAttached<SerializationHelper, AvaloniaObject, bool>("AllowSerialization", true, false);

        /// <summary>
        /// Defaults to null; a non-empty value includes a visual in serialization and names its
        /// node.
        /// </summary>
        public static readonly AttachedProperty<string?> SerializationIdProperty = AvaloniaProperty.RegisterAttached<SerializationHelper, AvaloniaObject, string?>("SerializationId");

        /// <summary>
        /// All these events use direct routing, so only handlers on the target object itself run.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> StartSerializingEvent =
            RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("StartSerializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> StartDeserializingEvent =
            RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("StartDeserializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> EndSerializingEvent =
            RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("EndSerializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<RoutedEventArgs> EndDeserializingEvent =
            RoutedEvent.Register<AvaloniaObject, RoutedEventArgs>("EndDeserializing", RoutingStrategies.Direct);
        public static readonly RoutedEvent<SerializePropertiesEventArgs> SerializePropertiesEvent =
            RoutedEvent.Register<AvaloniaObject, SerializePropertiesEventArgs>("SerializeProperties", RoutingStrategies.Direct);

        public static string? GetSerializationId(AvaloniaObject aObject) => aObject.GetValue(SerializationIdProperty);
        public static void SetSerializationId(AvaloniaObject aObject, string? value) => aObject.SetValue(SerializationIdProperty, value);

        public static void Deserialize(object aObject, Stream stream) {
            // DTD processing is prohibited and no resolver is set, so no external resources are
            // fetched while reading.
            XmlReaderSettings settings = new XmlReaderSettings() {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            using(var reader = XmlReader.Create(stream, settings)) {
                // Scans forward to the first Workspace element; a stream without one leaves the
                // target unchanged.
                while(reader.Read()) {
                    if(reader.IsStartElement(RootElementName)) {
                        // The version may be null when the attribute is absent, and is passed on
                        // as given.
                        var version = reader.GetAttribute(VersionAttribute);
                        // Moves past the root start tag toward the serialized collection inside
                        // it.
                        reader.Read();
                        var serializer = new MxSerializer(version);
                        serializer.Deserialize(reader, aObject);
                        // Only the first Workspace element is processed.
                        break;
                    }
                }
            }
        }

        public static void Serialize(object aObject, Stream stream, string name) {
            // Output is indented UTF-8 without an XML declaration, and characters are not checked
            // on write.
            var ws = new XmlWriterSettings() {
                Indent = true,
                OmitXmlDeclaration = true,
                CheckCharacters = false,
                Encoding = Encoding.UTF8,
            };
            using(var writer = XmlWriter.Create(stream, ws)) {
                writer.WriteStartElement(RootElementName);
                // The constant version is always written, independent of any version passed to
                // MxSerializer.
                writer.WriteAttributeString(VersionAttribute, VersionDefaultValue);
                writer.WriteAttributeString(ApplicationAttribute, ApplicationDefaultValue);
                writer.WriteAttributeString(NameAttribute, name);
                var serializer = new MxSerializer();
                serializer.Serialize(writer, aObject);
                writer.WriteEndElement();
                // Flushes buffered output to the stream before the writer is disposed.
                writer.Flush();
            }
        }
    }
}
