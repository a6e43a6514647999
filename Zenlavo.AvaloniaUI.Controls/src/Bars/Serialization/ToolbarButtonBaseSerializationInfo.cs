/*
 * Serialization state for button items. It exposes the button's popup as Menu so the menu is
 * serialized as the button's content. Both start hooks read Menu from the owner again. Menu is
 * null when the popup is not a PopupMenu, and the cast throws if the owner is not an IPopupOwner.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;
using Zenlavo.AvaloniaUI.Controls.Serialization;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
public class ToolbarButtonBaseSerializationInfo : ToolbarItemSerializationInfo {
	public ToolbarButtonBaseSerializationInfo(ToolbarButtonBaseItem buttonBaseItem) : base(buttonBaseItem) {
	}
	[SerializationVisibility(SerializationVisibility.Content)]
	public PopupMenu Menu { get; set; }
	public override void OnStartSerializing() {
		base.OnStartSerializing();
		Menu = ((IPopupOwner)Owner).Popup as PopupMenu;
	}
	public override void OnStartDeserializing() {
		base.OnStartDeserializing();
		Menu = ((IPopupOwner)Owner).Popup as PopupMenu;
	}
}
