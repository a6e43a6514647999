/*
 * Marks a property with a SerializationVisibility value, which is fixed when the attribute is
 * constructed.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializationVisibilityAttribute : Attribute {
        public SerializationVisibilityAttribute(SerializationVisibility visibility) {
            Visibility = visibility;
        }
        public SerializationVisibility Visibility { get; }
    }
}
