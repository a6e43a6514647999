/*
 * Horizontal label drawn on a filled background; it adds a back color to the text and fore color
 * of HorizontalLabelItem.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Zenlavo.AvaloniaUI.Charts.Native;

using AvaloniaColor = global::Avalonia.Media.Color;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class HorizontalBorderLabelItem : HorizontalLabelItem {
		readonly AvaloniaColor backColor;

		public override DrawingAreaElementType Type { get { return DrawingAreaElementType.HorizontalBorderLabel; } }

		public HorizontalBorderLabelItem(string text, AvaloniaColor foreColor, AvaloniaColor backColor) : base(text, foreColor) {
			this.backColor = backColor;
		}

		public override IDrawingAreaElementControl CreateControl() {
			return new HorizontalBorderLabelControl();
		}

		/// <summary>
		/// Fills a HorizontalBorderLabelControl: text and foreground go to its inner TextBlock,
		/// with a margin of 4 units horizontally and 2 vertically, and the background goes to the
		/// control itself, which ignores hit testing. Brushes are rebuilt on each call, and any
		/// other control type leaves Control unchanged.
		/// </summary>
		protected override void UpdateControlCore(DrawingAreaContainer container, IDrawingAreaElementControl control) {
			if(control is HorizontalBorderLabelControl horizontalBorderLabelControl) {
				Control = horizontalBorderLabelControl;
				horizontalBorderLabelControl.IsHitTestVisible = false;
				horizontalBorderLabelControl.TextBlock.Text = Text;
				horizontalBorderLabelControl.TextBlock.Foreground = new SolidColorBrush(Color);
				horizontalBorderLabelControl.TextBlock.Margin = new(4, 2);
				horizontalBorderLabelControl.Background = new SolidColorBrush(backColor);
				horizontalBorderLabelControl.Item = this;
			}
		}
	}
}
