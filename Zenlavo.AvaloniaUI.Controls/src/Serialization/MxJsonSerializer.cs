/*
 * Wraps a property collection in a Workspace envelope with a version, an application and a name,
 * and writes it as JSON; reading parses that envelope back and returns only its Items. Both
 * directions use the same options, so camel-case names written by SerializeProperties are matched
 * again by DeserializeProperties.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    internal class MxJsonSerializer : MxSerializerBase {
        protected override SerializablePropertyInfoCollection DeserializeProperties(Stream stream) {
            var jsonSerializerOptions = CreateSerializationOptions();
            var fullModel = JsonSerializer.Deserialize<Workspace>(stream, jsonSerializerOptions);
            // A JSON literal null gives a null Workspace, and a document without an items key
            // gives null Items, so callers can receive null here.
            return fullModel?.Items;
        }
        protected override void SerializeProperties(Stream stream, string name, SerializablePropertyInfoCollection props) {
            var model = new Workspace {
                Version = VersionDefaultValue,
                Application = ApplicationDefaultValue,
                Name = name,
                Items = props
            };
            var jsonSerializerOptions = CreateSerializationOptions();              
            var jsonString = JsonSerializer.Serialize(model, jsonSerializerOptions);
            // leaveOpen keeps the caller's stream usable after the writer is disposed; Flush
            // pushes the buffered text into it first.
            using (var writer = new StreamWriter(stream, leaveOpen: true)) {
                writer.Write(jsonString);
                writer.Flush();
            }
        }
        static JsonSerializerOptions CreateSerializationOptions() {
            return new JsonSerializerOptions() {
                WriteIndented = true,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
            };
        }
        public sealed class Workspace {
            public string Version { get; set; }
            public string Application { get; set; }
            public string Name { get; set; }
            public SerializablePropertyInfoCollection Items { get; set; }
        }
    }
}
