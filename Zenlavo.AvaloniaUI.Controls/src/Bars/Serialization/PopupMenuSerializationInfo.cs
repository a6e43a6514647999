/*
 * Holds a popup menu's serialized name and items. During restore, CreateItemsCollectionItem takes
 * the SerializationName from the nested property of a serialized child. It matches that name to a
 * manager item that has no Holder yet and adds the item to the owning menu.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization {
	class PopupMenuSerializationInfo {
		readonly PopupMenu owner;
		public List<ToolbarItem> Items { get; } = new List<ToolbarItem>();
		public PopupMenuSerializationInfo(PopupMenu owner) {
			this.owner = owner;
		}
		public string SerializationName { get; set; }
		ToolbarItem CreateItemsCollectionItem(CreateCollectionItemEventArgs e) {
			var prop = e.PropertyInfo.Children[0].Children.FirstOrDefault(c => c.Name == nameof(SerializationName));
			// Returns null when the entry has no SerializationName or the menu belongs to no
			// manager.
			if(prop == null || owner.Manager == null)
				return null;
			var item = owner.Manager.Items.FirstOrDefault(i => i.SerializationName == prop.Value && i.Holder == null);
			if(item != null)
				owner.Items.Add(item);
			return item;
		}
	}
}
