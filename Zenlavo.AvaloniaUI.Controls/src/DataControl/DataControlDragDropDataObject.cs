/*
 * Wraps dragged items so they can travel in a drag-and-drop transfer inside the process, and keeps
 * a serializable copy of them. A single static format is built once through reflection. When the
 * object is serialized, only the items that implement ISerializable are written, under the "items"
 * key. Deserializing fills both Items and SerializableItems with the restored array, so any
 * non-serializable items are lost after a round-trip.
 */
using Avalonia.Input;
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    [Serializable]
    public class DataControlDragDropDataObject : System.Runtime.Serialization.ISerializable {
        public static readonly DataFormat<DataControlDragDropDataObject> DragDropDataObjectFormat = CreateInProcessFormat("DataControlDragDropDataObject");
        /// <summary>
        /// Avalonia 11.3 has no public factory for an in-process object format (12's
        /// DataFormat.CreateInProcessFormat); its application-kind DataFormat&lt;T&gt; is built through
        /// the non-public constructor (kind, identifier[, legacy flag]).
        /// </summary>
        static DataFormat<DataControlDragDropDataObject> CreateInProcessFormat(string identifier) {
            // First throws if no constructor takes a DataFormatKind followed by a string, and that
            // exception surfaces while the type is being initialized.
            var ctor = typeof(DataFormat<DataControlDragDropDataObject>).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .First(c => c.GetParameters() is var p && p.Length >= 2 && p[0].ParameterType == typeof(DataFormatKind) && p[1].ParameterType == typeof(string));
            // Argument 0 gets DataFormatKind.Application and argument 1 gets the identifier. Each
            // further parameter gets default(T) if it is a value type, such as false for a bool,
            // or null otherwise.
            var args = ctor.GetParameters().Select((p, i) => i == 0 ? (object)DataFormatKind.Application : i == 1 ? identifier : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            return (DataFormat<DataControlDragDropDataObject>)ctor.Invoke(args);
        }
        protected DataControlDragDropDataObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            var value = info.GetValue("items", typeof(System.Runtime.Serialization.ISerializable[])) as System.Runtime.Serialization.ISerializable[];
            // If the stored value is missing as an ISerializable array, the as-cast gives null and
            // Items becomes empty.
            this.Items = value ?? new object[0];
            this.SerializableItems = this.Items;
        }
        public DataControlDragDropDataObject(object[] items) {
            this.Items = items;
            // For example, three items with one serializable one keep all three in Items but write
            // only one.
            this.SerializableItems = items.OfType<System.Runtime.Serialization.ISerializable>().ToArray();
        }
        public object[] Items { get; }
        object[] SerializableItems { get; }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            info.AddValue("items", this.SerializableItems, typeof(System.Runtime.Serialization.ISerializable[]));
        }
    }
}
