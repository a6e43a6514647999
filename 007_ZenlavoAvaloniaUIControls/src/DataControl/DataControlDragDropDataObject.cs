using Avalonia.Input;
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    [Serializable]
    public class DataControlDragDropDataObject : System.Runtime.Serialization.ISerializable {
        public static readonly DataFormat<DataControlDragDropDataObject> DragDropDataObjectFormat = DataFormat.CreateInProcessFormat<DataControlDragDropDataObject>("DataControlDragDropDataObject");
        /// <summary>
        /// After a round trip, Items holds only the serializable items, and a null array becomes
        /// empty.
        /// </summary>
        protected DataControlDragDropDataObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            var value = info.GetValue("items", typeof(System.Runtime.Serialization.ISerializable[])) as System.Runtime.Serialization.ISerializable[];
            this.Items = value ?? new object[0];
            this.SerializableItems = this.Items;
        }
        public DataControlDragDropDataObject(object[] items) {
            this.Items = items;
            // Items that are not ISerializable stay in Items but are left out of the serialized
            // data; a null array throws here.
            this.SerializableItems = items.Where(x => x is System.Runtime.Serialization.ISerializable).ToArray();
        }
        public object[] Items { get; }
        object[] SerializableItems { get; }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            info.AddValue("items", this.SerializableItems, typeof(System.Runtime.Serialization.ISerializable[]));
        }
    }
}
