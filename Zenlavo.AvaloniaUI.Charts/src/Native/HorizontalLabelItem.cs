/*
 * Plain horizontal text label whose control is a HorizontalLabelControl.
 */
using Avalonia.Controls;
using Avalonia.Media;
using AvaloniaColor = global::Avalonia.Media.Color;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class HorizontalLabelItem : LabelItem {

		public override DrawingAreaElementType Type { get { return DrawingAreaElementType.HorizontalLabel; } }

		public HorizontalLabelItem(string text, AvaloniaColor color) : base(text, color) {
		}

		public override IDrawingAreaElementControl CreateControl() {
			return new HorizontalLabelControl();
		}

		/// <summary>
		/// Sets text and foreground directly on the control and links control and item both ways;
		/// any other control type is ignored and leaves Control unchanged.
		/// </summary>
		protected override void UpdateControlCore(DrawingAreaContainer container, IDrawingAreaElementControl control) {
			if(control is HorizontalLabelControl horizontalLabelControl) {
				Control = horizontalLabelControl;
				horizontalLabelControl.Text = Text;
				horizontalLabelControl.Foreground = new SolidColorBrush(Color);
				horizontalLabelControl.Item = this;
			}
		}
	}
}
