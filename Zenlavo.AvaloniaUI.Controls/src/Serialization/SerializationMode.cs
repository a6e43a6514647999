/*
 * Output format for serialization, XML or JSON; Xml is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    public enum SerializationMode {
        Xml,
        Json
    }
}
