using Zenlavo.AvaloniaUI.Controls.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization {
	/// <summary>
	/// Serialization state for a toolbar manager, listing its toolbars and popup menus. During
	/// restore, each serialized entry is matched by SerializationName to an existing toolbar or
	/// popup menu of the manager. When none matches, a new one is created and added to the manager,
	/// so the saved layout is rebuilt even for bars that do not exist yet. Both lookups return null
	/// when the entry carries no SerializationName.
	/// </summary>
	class ToolbarManagerSerializationInfo {
		ToolbarManager owner;
		public ToolbarManagerSerializationInfo(ToolbarManager owner) {
			this.owner = owner;
		}
		public List<Toolbar> Toolbars { get; } = new List<Toolbar>();
		public List<PopupMenu> PopupMenus { get; } = new List<PopupMenu>();
		Toolbar CreateToolbarsCollectionItem(CreateCollectionItemEventArgs e) {
			var prop = e.PropertyInfo.Children[0].Children.FirstOrDefault(c => c.Name == "SerializationName");
			if(prop == null)
				return null;
			var toolbar = owner.Toolbars.FirstOrDefault(t => t.SerializationName == prop.Value);
			// A new toolbar takes the serialized value as both SerializationName and Name, so
			// later lookups by that name find it.
			if(toolbar == null) {
				toolbar = new Toolbar();
				toolbar.SerializationName = toolbar.Name = prop.Value;
				owner.Toolbars.Add(toolbar);
			}
			return toolbar;
		}
		PopupMenu CreatePopupMenusCollectionItem(CreateCollectionItemEventArgs e) {
			var prop = e.PropertyInfo.Children[0].Children.FirstOrDefault(c => c.Name == "SerializationName");
			if(prop == null)
				return null;
			// Only PopupMenu entries among the manager's popups are checked, so other popup types
			// never match.
			var popupMenu = owner.Popups.FirstOrDefault(p => p is PopupMenu m && m.SerializationName == prop.Value) as PopupMenu;
			// When no menu matches, a new PopupMenu is added to the manager's Popups and returned.
			if(popupMenu == null) {
				popupMenu = new PopupMenu();
				owner.Popups.Add(popupMenu);
			}
			return popupMenu;
		}
	}
}
