/*
 * Base for crosshair series labels in the drawing area. Subclasses name the labels, the position
 * and the element type, create their own control and fill it in UpdateControlCore.
 */
using System;
using System.Collections.Generic;

using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public abstract class CrosshairSeriesLabelItem : IDrawingAreaElement {
		readonly ICrosshairOptions options;
		protected ICrosshairOptions Options { get { return options; } }

		public Rect Bounds { get; set; }
		public IDrawingAreaElementControl Control { get; private set; }
		public abstract IReadOnlyList<CrosshairSeriesLabel> SeriesLabels { get; }
		public abstract CrosshairSeriesLabelPosition Position { get; }
		public abstract DrawingAreaElementType Type { get; }

		/// <summary>
		/// Links the control back to this item and stores it in Control before the subclass fills
		/// it. There is no dirty check, so every call refreshes the control.
		/// </summary>
		public void UpdateControl(DrawingAreaContainer container, IDrawingAreaElementControl control) {
			control.Item = this;

			Control = control;

			UpdateControlCore(control);
		}

		protected abstract void UpdateControlCore(IDrawingAreaElementControl control);
		public abstract IDrawingAreaElementControl CreateControl();

		public CrosshairSeriesLabelItem(ICrosshairOptions options) {
			this.options = options;
		}
	}
}
