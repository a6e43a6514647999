/*
 * Describes a property as an XmlSerializer node: name, value and collection flag become
 * attributes, and nested properties are held in Children.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    public sealed class SerializablePropertyInfo {
        public SerializablePropertyInfoCollection Children { get; } = new SerializablePropertyInfoCollection();

        public SerializablePropertyInfo(string name) {
            Name = name;
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public SerializablePropertyInfo() { }

        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
        [XmlAttribute]
        public bool IsCollection { get; set; }

        /// <summary>
        /// XmlSerializer finds ShouldSerialize methods by name, so a false IsCollection and an
        /// empty Children list are left out of the XML.
        /// </summary>
        public bool ShouldSerializeIsCollection() => IsCollection;

        public bool ShouldSerializeChildren() => Children?.Any() ?? false;
    }
    public sealed class SerializablePropertyInfoCollection : Collection<SerializablePropertyInfo> { }
}
