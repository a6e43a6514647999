/*
 * Snapshots the state of an Avalonia visual tree, or of a single plain object, into a tree of
 * named property records and writes that tree to a stream. It can also read such a tree back and
 * push the stored values into matching live objects. Serialize gathers the root and each
 * descendant that has a SerializationId, records their properties recursively, and then hands the
 * result to the format-specific stream overload. Deserialize matches top-level records to objects
 * by id and restores their properties. Objects take part through direct routed events and through
 * optional ShouldSerialize, ShouldDeserialize and Create...CollectionItem methods that are found
 * by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    /// <summary>
    /// Subclasses supply only the two stream overloads that turn a
    /// SerializablePropertyInfoCollection into bytes and back; all tree walking and reflection
    /// lives here.
    /// </summary>
    abstract class MxSerializerBase : ISerializer {
        /// <summary>
        /// These two constants are written into the Application and Version attributes of the XML
        /// root.
        /// </summary>
        protected const string ApplicationDefaultValue = "MxSerializer";
        protected const string VersionDefaultValue = "0.1";

        /// <summary>
        /// Returns the top-level record collection read from the stream, or null when the stream
        /// holds none; a null result makes Deserialize change nothing.
        /// </summary>
        protected abstract SerializablePropertyInfoCollection? DeserializeProperties(Stream stream);
        protected abstract void SerializeProperties(Stream stream, string name, SerializablePropertyInfoCollection props);
        /// <summary>
        /// Reads the whole record tree before applying it; objects with no matching top-level
        /// record keep their current values.
        /// </summary>
        public void Deserialize(object aObject, Stream stream, SerializationSettings settings) {
            var props = DeserializeProperties(stream);
            ApplySerializableProperties(props, aObject);
        }

        /// <summary>
        /// The full record tree is built in memory first, so if the traversal throws, nothing has
        /// been written to the stream yet.
        /// </summary>
        public void Serialize(object aObject, Stream stream, string name, SerializationSettings settings) {
            var props = GetSerializableProperties(aObject);
            SerializeProperties(stream, name, props);
        }

        /// <summary>
        /// A visual becomes its own top-level record only when it has a non-empty SerializationId;
        /// its Name alone does not qualify it here.
        /// </summary>
        private static bool CanSerialize(Visual target) {
            return !string.IsNullOrEmpty(SerializationManager.GetSerializationId(target));
        }

        /// <summary>
        /// Yields the root visual followed by its visual descendants, keeping only those with a
        /// SerializationId. If none qualify, or the target is not a Visual, the target itself is
        /// the single object, so an unmarked control or a plain object still produces one record.
        /// </summary>
        static IEnumerable<object> GetObjects(object target) {
            if(target is Visual visual) {
                List<Visual> visuals = visual
                    .GetVisualDescendants()
                    .Prepend(visual)
                    .Where(CanSerialize)
                    .ToList();
                if(visuals.Count > 0)
                    return visuals;
            }
            return new[] { target };
        }
        void ApplySerializableProperties(SerializablePropertyInfoCollection? props, object target) {
            if(props != null) {
                foreach(object obj in GetObjects(target)) {
                    // Uses the same id rule as serialization (SerializationId, falling back to a
                    // visual's Name), so records find their way back to the objects that wrote
                    // them; objects without an id are skipped.
                    string? name = GetSerializationId(obj);
                    if(!string.IsNullOrEmpty(name)) {
                        // When ids are duplicated, the first record with that name is applied to
                        // every object that carries it.
                        var prop = props.FirstOrDefault(x => x.Name == name);
                        if(prop != null)
                            DeserializeObject(obj, prop.Children);
                    }
                }
            }
        }

        /// <summary>
        /// The finally block ensures EndDeserializing is raised even when restoring a property
        /// throws.
        /// </summary>
        void DeserializeObject(object obj, SerializablePropertyInfoCollection props) {
            StartDeserialization(obj);
            try {
                DeserializeProperties(obj, props);
            } finally {
                EndDeserialization(obj);
            }
        }

        void DeserializeProperties(object obj, SerializablePropertyInfoCollection props) {
            foreach(var pdTuple in GetProperties(obj)) {
                DeserializeProperty(obj, pdTuple, props);
            }
        }
        /// <summary>
        /// Looks up a ShouldDeserialize&lt;PropertyName&gt; instance method on the runtime type.
        /// Only a result that is the boolean false vetoes the property; a missing method or a
        /// non-bool result lets it through.
        /// </summary>
        static bool ShouldDeserialize(object obj, PropertyDescriptor pd) {
            var shouldDeserialize = obj.GetType().GetMethod("ShouldDeserialize" + pd.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if(shouldDeserialize != null) {
                object? result = shouldDeserialize.Invoke(obj, null);
                if(result is bool && !(bool)result) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Restores one property from the record of the same name. A collection record rebuilds
        /// items, a simple or Visible property is parsed from its string Value and assigned, and a
        /// Content property is filled in place by recursing into the object the property already
        /// holds.
        /// </summary>
        private void DeserializeProperty(object obj, Tuple<PropertyDescriptor, SerializationVisibility> pdTuple, SerializablePropertyInfoCollection props) {
            (var pd, var visibility) = pdTuple;
            // An attribute on the descriptor overrides the visibility that came from the
            // SerializeProperties event or from the default.
            var attribute = pd.Attributes.OfType<SerializationVisibilityAttribute>().FirstOrDefault();
            if(attribute != null) {
                visibility = attribute.Visibility;
            }
            if(visibility == SerializationVisibility.Hidden || !ShouldDeserialize(obj, pd)) 
                return;
            var prop = props.FirstOrDefault(x => x.Name == pd.Name);
            if(prop != null) {
                // The existing collection is only type-checked; items come from the owner's
                // Create<Name>CollectionItem method, and this code never adds them to the
                // collection itself.
                if(prop.IsCollection) {
                    if(pd.GetValue(obj) is ICollection collection) {
                        foreach(var childProp in prop.Children) {
                            object? item = GetCollectionItem(obj, prop, childProp);
                            if(item != null) {
                                // The factory receives the child record, so any handling of simple
                                // items is up to it; only complex items have their properties
                                // restored here.
                                if(!IsSimpleObject(item.GetType())) {
                                    DeserializeObject(item, childProp.Children);
                                }
                            }
                        }
                    }
                } else if(IsSimpleObject(pd.PropertyType) || visibility == SerializationVisibility.Visible) {
                    // If the string cannot be converted to the property type, the current value is
                    // kept and no error is raised.
                    if(SerializationTypeHelper.TryConvertFromString(pd.PropertyType, prop.Value, out var result)) {
                        pd.SetValue(obj, result);
                    }
                } else {
                    // Content properties are never replaced: when the getter returns null, there
                    // is nothing to fill and the record is ignored.
                    var target = pd.GetValue(obj);
                    if(target != null) {
                        DeserializeObject(target, prop.Children);
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the runtime type up through each base type, so a private factory declared on
        /// a base class is still found; for a record named Items, the method searched is
        /// CreateItemsCollectionItem. Returns null when no type declares it, and the item is then
        /// skipped.
        /// </summary>
        object? GetCollectionItem(object obj, SerializablePropertyInfo collectionProp, SerializablePropertyInfo prop) {
            Type? type = obj.GetType();
            while(type != null) {
                var method = type.GetMethod(string.Concat("Create", collectionProp.Name, "CollectionItem"), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if(method != null) {
                    return method.Invoke(obj, new object[] { new CreateCollectionItemEventArgs(prop) });
                } 
                type = type.BaseType;
            }
            return null;
        }
        /// <summary>
        /// These four helpers raise the events on the object itself; objects that are not
        /// Interactive, such as nested plain values, are processed without any notification.
        /// </summary>
        void StartDeserialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new RoutedEventArgs(SerializationManager.StartDeserializingEvent, interactive));
            }
        }
        void EndDeserialization(object obj) {
            if(obj is Interactive interactive) {
                // EndDeserializing carries an EndSerializationEventArgs, while the other three
                // events use plain RoutedEventArgs.
                interactive.RaiseEvent(new EndSerializationEventArgs(SerializationManager.EndDeserializingEvent, interactive));
            }
        }
        void StartSerialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new RoutedEventArgs(SerializationManager.StartSerializingEvent, interactive));
            }
        }
        void EndSerialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new RoutedEventArgs(SerializationManager.EndSerializingEvent, interactive));
            }
        }
        /// <summary>
        /// Chooses which properties take part. An Interactive object is asked through
        /// SerializePropertiesEvent, whose handlers list property names with visibilities and may
        /// add ready-made descriptors. Any other object gets every TypeDescriptor property that is
        /// writable, is a collection, or is marked Content.
        /// </summary>
        IEnumerable<Tuple<PropertyDescriptor, SerializationVisibility>> GetProperties(object obj) {
            if(obj is Interactive interactive) {
                List<Tuple<string, SerializationVisibility>> properties;
                var e = new SerializePropertiesEventArgs(SerializationManager.SerializePropertiesEvent, interactive);
                interactive.RaiseEvent(e);
                properties = e.Properties;
                var pds = TypeDescriptor.GetProperties(obj);
                List<Tuple<PropertyDescriptor, SerializationVisibility>> result = new();
                foreach(var prop in properties) {
                    // Names with no matching descriptor are dropped silently.
                    var pd = pds[prop.Item1];
                    if(pd != null) {
                        result.Add(Tuple.Create(pd, prop.Item2));
                    }
                }
                // Directly supplied descriptors are appended after the name-based ones, in the
                // order the handlers added them.
                result.AddRange(e.Descriptors);
                return result;
            } else {
                // Read-only properties are kept when they are collections or Content, because both
                // kinds are filled in place rather than assigned.
                return TypeDescriptor.GetProperties(obj)
                    .Cast<PropertyDescriptor>()
                    .Where(x => !x.IsReadOnly 
                        || x.PropertyType.IsAssignableTo(typeof(ICollection)) 
                        || GetSerializationVisibility(x) == SerializationVisibility.Content)
                    .Select(x => Tuple.Create(x, GetSerializationVisibility(x)));
            }
        }

        /// <summary>
        /// Returns the first SerializationVisibilityAttribute found, otherwise Visible, so a plain
        /// writable property round-trips as a string by default.
        /// </summary>
        SerializationVisibility GetSerializationVisibility(PropertyDescriptor propertyDescriptor) {
            foreach(var attr in propertyDescriptor.Attributes) {
                if(attr is SerializationVisibilityAttribute visibilityAttribute) return visibilityAttribute.Visibility;
            }
            return SerializationVisibility.Visible;
        }
        /// <summary>
        /// Prefers the SerializationId attached property and falls back to a Visual's Name when the
        /// id is null or empty; for other objects the result is null.
        /// </summary>
        string? GetSerializationId(object obj) {
            string? result = null;
            if(obj is AvaloniaObject avaloniaObject) {
                result = SerializationManager.GetSerializationId(avaloniaObject);
            }
            if(string.IsNullOrEmpty(result)) {
                if(obj is Visual visual)
                    return visual.Name;
            }
            return result;
        }

        /// <summary>
        /// Appends one record named by the object's id, with an empty name when there is none (as
        /// for collection items without ids), and fills its children between the start and end
        /// events.
        /// </summary>
        void SerializeObject(object obj, SerializablePropertyInfoCollection props) {
            StartSerialization(obj);
            try {
                var info = new SerializablePropertyInfo(GetSerializationId(obj) ?? string.Empty);
                props.Add(info);
                SerializeProperties(obj, info.Children);
            } finally {
                EndSerialization(obj);
            }
        }

        void SerializeProperties(object obj, SerializablePropertyInfoCollection props) {
            foreach(var pdTuple in GetProperties(obj)) {
                SerializeProperty(obj, pdTuple, props);
            }
        }
        /// <summary>
        /// Follows the same rule as ShouldDeserialize: only a ShouldSerialize&lt;PropertyName&gt;
        /// method that returns false excludes the property.
        /// </summary>
        static bool ShouldSerialize(object obj, PropertyDescriptor pd) {
            var shouldSerializer = obj.GetType().GetMethod("ShouldSerialize" + pd.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if(shouldSerializer!=null) {
                object? result = shouldSerializer.Invoke(obj, null);
                if(result is bool && !(bool)result) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Writes one property as a record named after it. Collections set IsCollection and get one
        /// child per item; other non-null values become a string Value when simple or Visible, or
        /// nested child records when Content. A null value still leaves an empty named record.
        /// </summary>
        void SerializeProperty(object obj, Tuple<PropertyDescriptor, SerializationVisibility> pdTuple, SerializablePropertyInfoCollection props) {
            (var pd, var visibility) = pdTuple;
            var attribute = pd.Attributes.OfType<SerializationVisibilityAttribute>().FirstOrDefault();
            if(attribute != null)
                visibility = attribute.Visibility;
            if(visibility == SerializationVisibility.Hidden || !ShouldSerialize(obj, pd)) 
                return;
            object? value = pd.GetValue(obj);
            var info = new SerializablePropertyInfo(pd.Name);
            props.Add(info);
            if(value is ICollection collection) {
                info.IsCollection = true;
                foreach(object item in collection) {
                    // Simple items become unnamed children that hold only a Value; complex items
                    // become full object records via SerializeObject, named by their own id.
                    if(IsSimpleObject(item.GetType())) {
                        var child = new SerializablePropertyInfo() { Value = SerializationTypeHelper.ConvertToString(item) };
                        info.Children.Add(child);
                    } else {
                        SerializeObject(item, info.Children);
                    }
                }
            } else {
                if(value != null) {
                    // A non-simple Visible value is still stored as a single string, so it
                    // round-trips only if SerializationTypeHelper can convert it back from that
                    // string.
                    if(IsSimpleObject(value.GetType()) || visibility == SerializationVisibility.Visible) {
                        info.Value = SerializationTypeHelper.ConvertToString(value);
                    } else {
                        // Content values are nested directly under this property's record rather
                        // than getting an object record of their own, so they carry no id; the
                        // start and end events still go to the value itself.
                        StartSerialization(value);
                        SerializeProperties(value, info.Children);
                        EndSerialization(value);
                    }
                }
            }
        }

        /// <summary>
        /// "Simple" means stored as one string: enums, primitives, string, and the structure types
        /// that SerializationTypeHelper recognises.
        /// </summary>
        static bool IsSimpleObject(Type type) {
            return SerializationTypeHelper.IsWellKnownStructureType(type) || type.IsEnum || type.IsPrimitive || type == typeof(string);
        }

        /// <summary>
        /// Each top-level object adds one record to the shared collection, in root-then-descendant
        /// order; for example, a window with an id and two descendants with ids gives three
        /// records.
        /// </summary>
        SerializablePropertyInfoCollection GetSerializableProperties(object aObject) {
            var objects = GetObjects(aObject);
            SerializablePropertyInfoCollection props = new SerializablePropertyInfoCollection();
            foreach(var obj in objects) {
                SerializeObject(obj, props);
            }
            return props;
        }
    }

    /// <summary>
    /// XML format: XmlSerializer writes the record collection inside a Workspace root element that
    /// carries Version, Application and Name attributes.
    /// </summary>
    class MxXmlSerializer : MxSerializerBase {
        const string RootElementName = "Workspace";
        const string VersionAttribute = "Version";
        const string ApplicationAttribute = "Application";
        const string NameAttribute = "Name";

        protected override SerializablePropertyInfoCollection? DeserializeProperties(Stream stream) {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A document containing a DTD makes the reader throw instead of processing it, and
            // with no resolver set, no external resources are fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using var reader = XmlReader.Create(stream, settings);
            while(reader.Read()) {
                // Anything before the first Workspace start element is skipped; if none is found,
                // the method returns null.
                if(reader.IsStartElement(RootElementName)) {
                    reader.GetAttribute(VersionAttribute);
                    // Moves past the Workspace start tag, so XmlSerializer begins at the
                    // collection element nested inside it.
                    reader.Read();
                    return Read(reader);
                }
            }
            return null;
        }

        protected override void SerializeProperties(Stream stream, string name, SerializablePropertyInfoCollection props) {
            // No XML declaration is written, and character checking is off, so the writer does not
            // reject characters that are invalid in XML.
            var settings = new XmlWriterSettings() { 
                Indent = true,
                OmitXmlDeclaration = true,
                CheckCharacters = false,
                Encoding = Encoding.UTF8
            };
            // CloseOutput keeps its default, so disposing the writer leaves the caller's stream
            // open; Flush pushes buffered output into the stream first.
            using(var writer = XmlWriter.Create(stream, settings)) {
                writer.WriteStartElement(RootElementName);
                writer.WriteAttributeString(VersionAttribute, VersionDefaultValue);
                writer.WriteAttributeString(ApplicationAttribute, ApplicationDefaultValue);
                writer.WriteAttributeString(NameAttribute, name);
                Write(writer, props);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// A new XmlSerializer is built on each call; if the element under Workspace is not a
        /// SerializablePropertyInfoCollection, XmlSerializer.Deserialize throws.
        /// </summary>
        static SerializablePropertyInfoCollection Read(XmlReader reader) {
            System.Xml.Serialization.XmlSerializer serializer = new(typeof(SerializablePropertyInfoCollection));
            return (SerializablePropertyInfoCollection)serializer.Deserialize(reader)!;
        }

        static void Write(XmlWriter writer, SerializablePropertyInfoCollection props) {
            System.Xml.Serialization.XmlSerializer serializer = new(props.GetType());
            serializer.Serialize(writer, props, null);
        }
    }
}
