/*
 * Base for every drawing area view data: it keeps the chart controller and the scale provider, and
 * creates an AvaloniaDrawingArea bound to this instance. Subclasses supply layout through
 * Calculate, item updates, elements, axis lookup by position, and rendering. RequestDrawing only
 * raises OnRequestDrawing, and ProcessUpdates forwards to the controller.
 */
using System;
using System.Collections.Generic;
using Avalonia;

// ReSharper disable once CheckNamespace
namespace Zenlavo.AvaloniaUI.Charts.Native
{
	public abstract class DrawingAreaViewData : AvaloniaObject
	{
		private readonly ChartController chartController;
		private readonly IDrawingArea drawingArea;
		private readonly IScaleProvider scaleProvider;

		public abstract bool IsInteractive { get; }

		public event EventHandler OnRequestDrawing;

		protected AxesController AxesController => ChartController.AxesController;

		public IDrawingArea DrawingArea => drawingArea;

		public ChartController ChartController => chartController;

		/// <summary>
		/// Read from the provider on every access.
		/// </summary>
		public double DeviceScale => scaleProvider.DpiScale;

		public IEnumerable<Axis> AllAxes => AxesController.AllAxes;

		protected DrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider)
		{
			this.chartController = chartController;
			// The drawing area receives this instance while it is still being constructed, before
			// any subclass constructor has run.
			this.drawingArea = new AvaloniaDrawingArea(this);
			this.scaleProvider = scaleProvider;
		}

		public abstract IEnumerable<IDrawingAreaElement> GetElements();
		public abstract AxisLayout GetAxis(Point position);
		public abstract bool Calculate(Size size);
		public abstract bool UpdateItems();
		public abstract void Render(IChartRenderer renderer);

		public void RequestDrawing()
		{
			OnRequestDrawing?.Invoke(this, EventArgs.Empty);
		}

		public void ProcessUpdates()
		{
			chartController.ProcessUpdates();
		}
	}
}
