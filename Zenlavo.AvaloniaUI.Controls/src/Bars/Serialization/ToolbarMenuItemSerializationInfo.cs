/*
 * Restores a menu item's children through the same container logic, by serialization name.
 */
using Zenlavo.AvaloniaUI.Controls.Serialization;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
class ToolbarMenuItemSerializationInfo : ToolbarContainerItemSerializationInfo  {
	public ToolbarMenuItemSerializationInfo(ToolbarMenuItem menuItem) : base(menuItem) {
	}
}
