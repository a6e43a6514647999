/*
 * Base for text labels in the drawing area; it holds the text, the color, the bounds and the
 * control the label is shown in.
 */
using Avalonia;
using AvaloniaColor = global::Avalonia.Media.Color;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public abstract class LabelItem : IDrawingAreaElement {
		readonly string text;
		readonly AvaloniaColor color;

		public string Text { get { return text; } }
		public AvaloniaColor Color { get { return color; } }
		public Rect Bounds { get; set; }
		public IDrawingAreaElementControl Control { get; protected set; }
		/// <summary>
		/// Starts true so the first UpdateControl fills the control; subclasses set it again when a
		/// value the control shows changes.
		/// </summary>
		protected bool IsDirty { get; set; } = true;
		public abstract DrawingAreaElementType Type { get; }

		protected LabelItem(string text, AvaloniaColor color) {
			this.text = text;
			this.color = color;
		}

		/// <summary>
		/// Does nothing while the item is clean, so a different control passed in later is not
		/// filled unless the item was marked dirty again.
		/// </summary>
		public void UpdateControl(DrawingAreaContainer container, IDrawingAreaElementControl control) {
			if(IsDirty) {
				UpdateControlCore(container, control);
				IsDirty = false;
			}
		}

		protected abstract void UpdateControlCore(DrawingAreaContainer container, IDrawingAreaElementControl control);
		public abstract IDrawingAreaElementControl CreateControl();
	}
}
