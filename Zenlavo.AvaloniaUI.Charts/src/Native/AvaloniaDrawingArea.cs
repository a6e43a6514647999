/*
 * A chart drawing surface control: it reports a size during layout, then on each render hands its
 * drawing context to a shared renderer and lets the view data draw the chart through it. The
 * container pushes its border, background and selection colours in through UpdateControl. The
 * control also stands in as its own element control, so the element and control interfaces resolve
 * back to this instance.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public class AvaloniaDrawingArea : Control, IDrawingArea, IDrawingAreaElement, IDrawingAreaElementControl
{
	/// <summary>
	/// Fallback sizes used by MeasureOverride when layout offers unbounded space.
	/// </summary>
	internal const double DefaultWidth = 800;
	internal const double DefaultHeight = 600;

	private readonly DrawingAreaViewData viewData;
	public bool AttachToLogicalTree => true;
	public DrawingAreaElementType Type => DrawingAreaElementType.DrawingArea;
	public IDrawingAreaElementControl Control => this;
	public Color? Background { get; set; }
	public Color? BorderColor { get; set; }
	public Color? SelectionColor { get; set; }
	public Thickness BorderThickness { get; set; }
	readonly AvaloniaChartRenderer renderer = new AvaloniaChartRenderer();

	public AvaloniaDrawingArea(DrawingAreaViewData viewData)
	{
		this.viewData = viewData;
		// Non-interactive charts are excluded from hit testing, so pointer input passes through
		// them.
		this.IsHitTestVisible = viewData.IsInteractive;
	}

	Rect IDrawingAreaElement.Bounds { get; set; }

	IDrawingAreaElementControl IDrawingAreaElement.CreateControl() => this;
	void IDrawingAreaElement.UpdateControl(DrawingAreaContainer container, IDrawingAreaElementControl control)
	{
		// Only solid colour brushes are read; any other brush type, or none, leaves the colour
		// null.
		BorderColor = (container.BorderBrush as SolidColorBrush)?.Color;
		BorderThickness = container.BorderThickness;
		Background = (container.Background as SolidColorBrush)?.Color;
		SelectionColor = container.SelectionColor;
	}

	/// <summary>
	/// The setter ignores its value, so Item always returns this control.
	/// </summary>
	IDrawingAreaElement IDrawingAreaElementControl.Item { get => this; set { } }

	protected override Size MeasureOverride(Size availableSize)
	{
		// For example, inside a horizontally scrolling parent the width is infinite and becomes
		// 800, while a finite offer of 300 is returned unchanged.
		double width = double.IsInfinity(availableSize.Width) ? DefaultWidth : availableSize.Width;
		double height = double.IsInfinity(availableSize.Height) ? DefaultHeight : availableSize.Height;
		return new Size(width, height);
	}

	public override void Render(DrawingContext context)
	{
		// A transparent fill over the whole area makes every pixel hit-testable, not only the
		// drawn shapes.
		if (this.viewData.IsInteractive)
			context.FillRectangle(Brushes.Transparent, new Rect(Bounds.Size));

		// The renderer scale is the inverse of DeviceScale, so a DeviceScale of 2 gives 0.5, which
		// then multiplies stroke and marker sizes.
		this.renderer.Initialize(context, 1 / viewData.DeviceScale);
		this.viewData.Render(this.renderer);
	}

	void IDrawingArea.InvalidateVisual()
	{
		InvalidateVisual();
	}

	Size IDrawingAreaElementControl.DesiredSize => base.DesiredSize;
	void IDrawingAreaElementControl.Measure(Size size) => base.Measure(size);
	void IDrawingAreaElementControl.Arrange(Rect rect) => base.Arrange(rect);
}
