/*
 * Serialization state for items that hold child items. Serializing copies the holder's current
 * children into Items. Deserializing first empties the holder, then CreateItemsCollectionItem puts
 * back each serialized child by matching its SerializationName to a manager item that no holder
 * owns yet.
 */
using Zenlavo.AvaloniaUI.Controls.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
class ToolbarContainerItemSerializationInfo : ToolbarItemSerializationInfo {
	public List<ToolbarItem> Items { get; } = new List<ToolbarItem>();
	public ToolbarContainerItemSerializationInfo(ToolbarItem toolbarContainerItem) : base(toolbarContainerItem) {
		ItemsHolder = toolbarContainerItem as IToolbarItemsHolder;
		// Construction fails at once for an item that cannot hold children, so ItemsHolder is
		// never null afterwards.
		if(ItemsHolder == null)
			throw new Exception("The toolbarContainerItem parameter should implement IToolbarItemsHolder");
	}
	IToolbarItemsHolder ItemsHolder { get; }
	public override void OnStartSerializing() {
		base.OnStartSerializing();
		this.Items.AddRange(ItemsHolder.Items);
	}
	public override void OnStartDeserializing() {
		base.OnStartDeserializing();
		// Clearing first means only the children named in the serialized data are there after
		// restore.
		ItemsHolder.Items.Clear();
	}
	public ToolbarItem CreateItemsCollectionItem(CreateCollectionItemEventArgs e) {
		var prop = e.PropertyInfo.Children[0].Children.FirstOrDefault(c => c.Name == nameof(SerializationName));
		if(prop == null || Owner.Manager == null)
			return null;
		// Only items with no Holder can match, so an item already placed elsewhere is not taken
		// twice. If several free items share a name, the first one wins.
		var item = Owner.Manager.Items.FirstOrDefault(i => i.SerializationName == prop.Value && i.Holder == null);
		if(item != null)
			ItemsHolder.Items.Add(item);
		return item;
	}
}
