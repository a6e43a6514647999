/*
 * Saves and restores object state as an XML tree of SerializablePropertyInfo nodes, with
 * XmlSerializer handling the tree and property descriptors walking the objects. For a visual, the
 * root and each descendant with a serialization ID become separate top-level nodes keyed by that
 * ID; otherwise the object alone is used. Interactive objects are asked for their property list
 * through a routed event and are notified by start and end events around each pass.
 * ShouldSerialize/ShouldDeserialize and Create...CollectionItem methods found by reflection, plus
 * visibility attributes, control what is written and how collection items are rebuilt.
 */
namespace Zenlavo.AvaloniaUI.Controls.Serialization {
    using Avalonia;
    using Avalonia.Interactivity;
    using Avalonia.VisualTree;
    using Zenlavo.AvaloniaUI.Controls.Utils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;

    public class MxSerializer {
        private string Version { get; }

        public MxSerializer(string version) {
            Version = version;
        }

        public MxSerializer() {
        }

#region Deserialization

        public void Deserialize(XmlReader reader, object target) {
            DeserializeCore(reader, target);
        }

        /// <summary>
        /// Only objects with a non-empty SerializationId attached value take part.
        /// </summary>
        static bool CanSerialize(Visual target) {
            return !string.IsNullOrEmpty(SerializationHelper.GetSerializationId(target));
        }
        static IEnumerable<object> GetObjects(object target) {
            if(target is Visual visual) {
                // The root comes first, followed by its visual descendants in tree order.
                var visuals = visual.Yield()
                                    .Concat(visual.GetVisualDescendants())
                                    .Where(CanSerialize)
                                    .ToList();
                // If no visual in the tree has an ID, the target itself is processed alone.
                if(visuals.Any())
                    return visuals;
            }
            return target.Yield();
        }

        /// <summary>
        /// Reads the whole tree first, then matches each object by ID against top-level node names;
        /// with duplicate names the first node wins, and unmatched or unnamed objects are left
        /// untouched.
        /// </summary>
        void DeserializeCore(XmlReader reader, object target) {
            SerializablePropertyInfoCollection? properties = Read(reader);
            if(properties != null) {
                IEnumerable<object> objects = GetObjects(target);
                foreach(var obj in objects) {
                    var name = GetSerializationId(obj);
                    if(!string.IsNullOrEmpty(name)) {
                        var prop = properties.FirstOrDefault(x => x.Name == name);
                        if(prop != null) {
                            DeserializeObject(obj, prop.Children);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The end event is raised in finally, so each start event is paired even if a property
        /// throws.
        /// </summary>
        void DeserializeObject(object obj, SerializablePropertyInfoCollection props) {
            StartDeserialization(obj);
            try {
                DeserializeProperties(obj, props);
            }
            finally {
                EndDeserialization(obj);
            }
        }

        SerializablePropertyInfoCollection? Read(XmlReader reader) {
            // The reader must be positioned at the serialized collection element.
            var serializer = new XmlSerializer(typeof(SerializablePropertyInfoCollection));
            return (SerializablePropertyInfoCollection?)serializer.Deserialize(reader);
        }

        void DeserializeProperties(object obj, SerializablePropertyInfoCollection props) {
            var pds = GetProperties(obj);
            foreach(var pd in pds) {
                DeserializeProperty(obj, pd, props);
            }
        }

        private static bool ShouldDeserialize(object obj, PropertyDescriptor pd) {
            // Looks for a method named ShouldDeserialize followed by the property name; only an
            // explicit false result skips the property, while a missing method or non-bool result
            // allows it.
            MethodInfo shouldSerializeMethod = obj.GetType().GetMethod("ShouldDeserialize" + pd.Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if(shouldSerializeMethod != null) {
                object result = shouldSerializeMethod.Invoke(obj, null);
                if((result is bool) && !(bool)result) {
                    return false;
                }
            }
            return true;
        }

        void DeserializeProperty(object obj, (PropertyDescriptor pd, SerializationVisibility visibility) pdTuple, SerializablePropertyInfoCollection props) {
            var (pd, serializationVisibility) = pdTuple;
            // An attribute on the property overrides the visibility supplied with the descriptor.
            var attr = pd.Attributes.OfType<SerializationVisibilityAttribute>().FirstOrDefault();
            if(attr != null) {
                serializationVisibility = attr.Visibility;
            }
            if(serializationVisibility == SerializationVisibility.Hidden || !ShouldDeserialize(obj, pd)) {
                return;
            }
            // Saved nodes are matched by property name; a property with no saved node keeps its
            // current value.
            var prop = props.FirstOrDefault(x => x.Name == pd.Name);
            if(prop != null) {
                if(prop.IsCollection) {
                    // Items are obtained from the owner's Create<Name>CollectionItem method, which
                    // gets the saved node; this code never adds them to the collection itself, and
                    // only non-simple results get their nested properties restored.
                    if(pd.GetValue(obj) is ICollection _) {
                        foreach(var childProp in prop.Children) {
                            var val = GetCollectionItem(obj, prop, childProp);
                            if(val != null && !IsSimpleObject(val.GetType())) {
                                DeserializeObject(val, childProp.Children);
                            }
                        }
                    }
                }
                else {
                    // Simple types and Visible properties are parsed from the saved string; if
                    // conversion fails the property is left unchanged.
                    if(IsSimpleObject(pd.PropertyType) || serializationVisibility == SerializationVisibility.Visible) {
                        if(SerializationTypeHelper.TryConvertFromString(pd.PropertyType, prop.Value, out var typedValue)) {
                            pd.SetValue(obj, typedValue);
                        }
                    }
                    else {
                        // Other properties are restored in place on the existing nested value; a
                        // null value is skipped.
                        var val = pd.GetValue(obj);
                        if(val != null) {
                            DeserializeObject(val, prop.Children);
                        }
                    }
                }
            }
        }

        object? GetCollectionItem(object obj, SerializablePropertyInfo collectionProp, SerializablePropertyInfo prop) {
            // Returns null when the owner has no factory method for this collection name.
            MethodInfo shouldSerializeMethod = obj.GetType().GetMethod("Create" + collectionProp.Name + "CollectionItem", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if(shouldSerializeMethod != null) {
                return shouldSerializeMethod.Invoke(obj, new object[] { new CreateCollectionItemEventArgs(prop) });
            }
            return null;
        }

        void StartDeserialization(object obj) {
            if(obj is Interactive interactive) {
                // Routed with the target itself as source.
                interactive.RaiseEvent(new RoutedEventArgs(SerializationHelper.StartDeserializingEvent, interactive));
            }
        }

        void EndDeserialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new EndSerializationEventArgs(SerializationHelper.EndDeserializingEvent, interactive));
            }
        }
#endregion Deserialization

        void StartSerialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new RoutedEventArgs(SerializationHelper.StartSerializingEvent, interactive));
            }
        }

        void EndSerialization(object obj) {
            if(obj is Interactive interactive) {
                interactive.RaiseEvent(new RoutedEventArgs(SerializationHelper.EndSerializingEvent, interactive));
            }
        }

        /// <summary>
        /// Interactive objects supply their list through SerializePropertiesEvent handlers: names
        /// missing from the type's descriptors are dropped and extra descriptors are appended, so
        /// with no handler contributions nothing is processed. Other objects use every writable
        /// property plus read-only collections, all marked Visible.
        /// </summary>
        IEnumerable<(PropertyDescriptor pd, SerializationVisibility visibility)> GetProperties(object obj) {
            if(obj is Interactive interactive) {
                var ea = new SerializePropertiesEventArgs(SerializationHelper.SerializePropertiesEvent, interactive);
                interactive.RaiseEvent(ea);
                List<(string name, SerializationVisibility visibility)> names = ea.Properties;
                var descr = TypeDescriptor.GetProperties(obj);
                var propDescriptors = new List<(PropertyDescriptor, SerializationVisibility)>();
                foreach(var info in names) {
                    var descriptor = descr[info.name];
                    if(descriptor != null)
                        propDescriptors.Add((descriptor, info.visibility));
                }
                propDescriptors.AddRange(ea.Descriptors);
                return propDescriptors;
            }
            return TypeDescriptor.GetProperties(obj)
                          .Cast<PropertyDescriptor>()
                          .Where(x => !x.IsReadOnly || x.PropertyType.IsAssignableTo(typeof(ICollection)))
                          .Select(x => (x, SerializationVisibility.Visible));
        }
        /// <summary>
        /// The SerializationId value is preferred; a visual without one falls back to its Name, and
        /// a non-Avalonia object gets null.
        /// </summary>
        string? GetSerializationId(object obj) {
            string? id = null;
            if(obj is AvaloniaObject element) {
                id = SerializationHelper.GetSerializationId(element);
            }
            if(string.IsNullOrEmpty(id) && obj is Visual v) {
                return v.Name;
            }
            return id;
        }

        /// <summary>
        /// Each object becomes one node named by its ID, with its properties as children.
        /// </summary>
        void SerializeObject(object obj, SerializablePropertyInfoCollection props) {
            StartSerialization(obj);
            try {
                // Objects without an ID produce a node with an empty name.
                string nameProp = GetSerializationId(obj) ?? string.Empty;
                var propInfo = new SerializablePropertyInfo(nameProp);
                props.Add(propInfo);
                SerializeProperties(obj, propInfo.Children);
            }
            finally {
                EndSerialization(obj);
            }
        }
        void SerializeProperties(object obj, SerializablePropertyInfoCollection props) {
            var pds = GetProperties(obj);
            foreach(var pd in pds) {
                SerializeProperty(obj, pd, props);
            }
        }

        static bool ShouldSerialize(object obj, PropertyDescriptor pd) {
            // Same convention as ShouldDeserialize, using the ShouldSerialize prefix.
            MethodInfo shouldSerializeMethod = obj.GetType().GetMethod("ShouldSerialize" + pd.Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if(shouldSerializeMethod != null) {
                object result = shouldSerializeMethod.Invoke(obj, null);
                if((result is bool) && !(bool)result) {
                    return false;
                }
            }
            return true;
        }
        void SerializeProperty(object obj, (PropertyDescriptor pd, SerializationVisibility visibility) pdTuple, SerializablePropertyInfoCollection props) {
            var (pd, serializationVisibility) = pdTuple;
            var attr = pd.Attributes.OfType<SerializationVisibilityAttribute>().FirstOrDefault();
            if(attr != null) {
                serializationVisibility = attr.Visibility;
            }
            if(serializationVisibility == SerializationVisibility.Hidden || !ShouldSerialize(obj, pd)) {
                return;
            }

            // The value is read only after visibility and ShouldSerialize checks pass, and the
            // node is added even when the value is null.
            var val = pd.GetValue(obj);
            var propInfo = new SerializablePropertyInfo(pd.Name);
            props.Add(propInfo);
            // Any ICollection is written item by item: simple items become unnamed value nodes and
            // others become nested object nodes; strings are not ICollection, so they are written
            // as plain values.
            if(val is ICollection collection) {
                propInfo.IsCollection = true;
                foreach(var col in collection) {
                    if(IsSimpleObject(col.GetType())) {
                        var childProp = new SerializablePropertyInfo() {
                            Value = SerializationTypeHelper.ConvertToString(col)
                        };
                        propInfo.Children.Add(childProp);
                    }
                    else {
                        SerializeObject(col, propInfo.Children);
                    }
                }
            }
            else {
                if(val != null) {
                    // Visible non-simple values are still written as one string; other objects
                    // have their properties nested directly under this property's node.
                    if(IsSimpleObject(val.GetType()) || serializationVisibility == SerializationVisibility.Visible) {
                        propInfo.Value = SerializationTypeHelper.ConvertToString(val);
                    }
                    else {
                        StartSerialization(val);
                        SerializeProperties(val, propInfo.Children);
                        EndSerialization(val);
                    }
                }
            }
        }
        static bool IsSimpleObject(Type type) {
            // Simple means a well-known structure type, an enum, a primitive or a string; these
            // are stored as single strings.
            return SerializationTypeHelper.IsWellKnownStructureType(type) || type.IsEnum || type.IsPrimitive || type == typeof(string);
        }

        void SerializeCore(XmlWriter writer, object aObject) {
            // All objects go into one collection that is written in a single XmlSerializer call.
            IEnumerable<object> objects = GetObjects(aObject);
            var props = new SerializablePropertyInfoCollection();
            foreach(var obj in objects) {
                SerializeObject(obj, props);
            }
            Write(writer, props);
        }

        void Write(XmlWriter writer, SerializablePropertyInfoCollection props) {
            var serializer = new XmlSerializer(props.GetType());
            serializer.Serialize(writer, props, default);
        }

        public void Serialize(XmlWriter writer, object aObject) {
            SerializeCore(writer, aObject);
        }
    }
}
