/*
 * Serialization visibility choices; Hidden is value 0 and so the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    public enum SerializationVisibility {
        Hidden,
        Visible,
        Content
    }
}
