using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization {
	/// <summary>
	/// Serialization state for one toolbar: dock type, floating position, row, column, position,
	/// name and items. Item entries are matched by SerializationName to manager items that no
	/// holder owns yet. A matched item also gets its Name set from the serialized value before it
	/// joins the toolbar.
	/// </summary>
	class ToolbarSerializationInfo {
		readonly Toolbar owner;
		public List<ToolbarItem> Items { get; } = new List<ToolbarItem>();
		public ToolbarSerializationInfo(Toolbar owner) {
			this.owner = owner;
		}
		public MxToolbarDockType DockType { get; set; }
		public PixelPoint FloatingPosition { get; set; }
		public int Row { get; set; }
		public int Column { get; set; }
		public int Position { get; set; }
		public string SerializationName { get; set; }
		ToolbarItem CreateItemsCollectionItem(CreateCollectionItemEventArgs e) {
			var prop = e.PropertyInfo.Children[0].Children.FirstOrDefault(c => c.Name == nameof(SerializationName));
			// Returns null when the entry has no name or the toolbar is not attached to a manager.
			if(prop == null || owner.Manager == null)
				return null;
			var item = owner.Manager.Items.FirstOrDefault(i => i.SerializationName == prop.Value && i.Holder == null);
			if(item != null) {
				item.SerializationName = item.Name = prop.Value;
				owner.Items.Add(item);
			}
			return item;
		}
	}
}
