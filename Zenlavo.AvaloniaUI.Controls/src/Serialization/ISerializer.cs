/*
 * Internal contract to write an object to a Stream under a name, and to read it back, both using
 * SerializationSettings.
 */
using System.IO;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    interface ISerializer {
        void Deserialize(object aObject, Stream stream, SerializationSettings settings);
        void Serialize(object aObject, Stream stream, string name, SerializationSettings settings);
    }
}
