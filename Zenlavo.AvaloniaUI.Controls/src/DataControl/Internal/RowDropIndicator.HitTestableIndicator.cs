/*
 * Shows one drop-position indicator in the adorner layer of the current drop target. Calling Show
 * on the same element only updates the position. Calling it on a different element moves the
 * indicator to the new element's layer. Hide detaches the indicator and clears the target.
 */
using System.Collections.Generic;
using Avalonia.Controls.Primitives;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
	public class RowDropIndicator {
		Control lastAdornedElement;
		AdornerLayer adornerLayer;
		public RowDropIndicator() {
			this.IndicatorControl = new DropIndicatorControl();
		}
		protected DropIndicatorControl IndicatorControl { get; }
		public Control AdornedElement { get { return this.lastAdornedElement; } }
		public DropPosition Position { get { return IndicatorControl.DropPosition; } }
		public void Show(Control adornedElement, DropPosition dropPosition) {
			if(this.lastAdornedElement == adornedElement) {
				this.IndicatorControl.DropPosition = dropPosition;
				return;
			}
			Hide();
			adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
			// When no adorner layer is found, nothing is shown and AdornedElement stays null, so a
			// later Show on the same element tries again.
			if(adornerLayer == null) {
				return;
			}
			adornerLayer.Children.Add(IndicatorControl);
			AdornerLayer.SetAdornedElement(IndicatorControl, adornedElement);
			this.lastAdornedElement = adornedElement;
			IndicatorControl.DropPosition = dropPosition;
		}
		public void Hide() {
			if(this.adornerLayer != null) {
				this.adornerLayer.Children.Remove(IndicatorControl);
			}
			this.lastAdornedElement = null;
		}
	}
}
