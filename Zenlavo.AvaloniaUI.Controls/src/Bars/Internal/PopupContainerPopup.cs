/*
 * A resizeable popup owned by a PopupContainer, where Container casts the inherited Owner back to
 * that type.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
	public class PopupContainerPopup : ResizeablePopup {
		public PopupContainerPopup(PopupContainer owner) {
			Owner = owner;
		}
		public PopupContainer Container { get { return (PopupContainer)Owner; } }
	}
}
