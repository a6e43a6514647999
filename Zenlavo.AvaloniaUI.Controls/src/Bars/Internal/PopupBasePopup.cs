/*
 * A resizeable popup that keeps a read-only reference to the IPopup passed when it is constructed.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
	public class PopupBasePopup : ResizeablePopup {
		public PopupBasePopup(IPopup ownerPopup) {
			OwnerPopup = ownerPopup;
		}
		public IPopup OwnerPopup { get; private set; }
	}
}
