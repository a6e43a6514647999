/*
 * Restores a group's children through the container logic unchanged, by serialization name.
 */
using Zenlavo.AvaloniaUI.Controls.Serialization;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
class ToolbarGroupItemSerializationInfo : ToolbarContainerItemSerializationInfo {
	public ToolbarGroupItemSerializationInfo(ToolbarItemGroup menuItem) : base(menuItem) {
	}
}
