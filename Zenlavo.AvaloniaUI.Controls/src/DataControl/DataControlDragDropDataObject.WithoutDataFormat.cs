/*
 * Carries the items of a drag-and-drop operation from a data control and supports runtime
 * serialization of them. The public constructor keeps every item in Items but serializes only
 * those that implement ISerializable. After a serialize/deserialize round trip, Items therefore
 * holds only the serializable items, or an empty array if none were stored.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    [Serializable]
    public class DataControlDragDropDataObject : ISerializable {
        protected DataControlDragDropDataObject(SerializationInfo info, StreamingContext context) {
            var items = info.GetValue("items", typeof(ISerializable[])) as ISerializable[];
            // A missing or mistyped "items" value becomes an empty array, so Items is never null
            // after deserialization.
            this.Items = items ?? [];
            this.SerializableItems = this.Items;
        }

        public DataControlDragDropDataObject(object[] items) {
            Items = items;
            SerializableItems = items.OfType<ISerializable>().ToArray();
        }
        public object[] Items { get; }
        object[] SerializableItems { get; }
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("items", SerializableItems, typeof(ISerializable[]));
        }
    }
}
