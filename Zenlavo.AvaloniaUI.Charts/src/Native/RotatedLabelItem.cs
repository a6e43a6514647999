/*
 * Text label rotated by Angle degrees through a layout transform, so its layout box follows the
 * rotated text.
 */
using System;
using Avalonia.Controls;
using Avalonia.Media;
using AvaloniaColor = global::Avalonia.Media.Color;
using AvaloniaSize = global::Avalonia.Size;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class RotatedLabelItem : LabelItem {
		double angle;

		public double Angle {
			get { return angle; }
			set {
				// Only a real change marks the item dirty, so setting the same angle again does
				// not refresh the control.
				if(angle != value) {
					angle = value;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Reads the desired size of the inner text block, which is measured without the rotation.
		/// It needs Control to already hold a RotatedLabelControl.
		/// </summary>
		public AvaloniaSize DefaultSize => ((RotatedLabelControl)Control).TextBlock.DesiredSize;

		public override DrawingAreaElementType Type { get { return DrawingAreaElementType.RotatedLabel; } }

		public RotatedLabelItem(string text, AvaloniaColor color) : base(text, color) {
		}

		public override IDrawingAreaElementControl CreateControl() {
			return new RotatedLabelControl();
		}

		protected override void UpdateControlCore(DrawingAreaContainer container, IDrawingAreaElementControl control) {
			if(control is RotatedLabelControl rotatedLabelControl) {
				Control = rotatedLabelControl;
				rotatedLabelControl.TextBlock.Text = Text;
				rotatedLabelControl.TextBlock.Foreground = new SolidColorBrush(Color);
				// A new transform is created on each update so that it carries the current Angle.
				rotatedLabelControl.LayoutTransform = new RotateTransform(Angle);
				rotatedLabelControl.Item = this;
			}
		}
	}
}
