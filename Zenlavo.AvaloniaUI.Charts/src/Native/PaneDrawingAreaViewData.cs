/*
 * Adds a rounded viewport to drawing areas whose layout runs in three subclass steps: viewport,
 * then mapping, then element arrangement.
 */
using Avalonia;

// ReSharper disable once CheckNamespace
namespace Zenlavo.AvaloniaUI.Charts.Native
{
	public abstract class PaneDrawingAreaViewData : DrawingAreaViewData
	{
		private Rect viewport;

		public Rect Viewport => viewport;
		
		protected abstract Rect CalculateViewport(Size size);
		protected abstract void ArrangeElements();
		protected abstract void CreateMapping();
		public abstract void RenderZoomRect(IChartRenderer renderer, ZoomRectViewData data);
		public abstract bool InViewport(Point position);

		protected PaneDrawingAreaViewData(ChartController chartController, IScaleProvider scaleProvider) : base(chartController, scaleProvider)
		{
		}

		public override bool UpdateItems()
		{
			// Uses the viewport from the last Calculate.
			return ChartController.UpdateItems(Viewport);
		}

		/// <summary>
		/// The mapping is built from the new viewport, and elements are arranged after it exists.
		/// Returns false when the drawing area bounds had to be updated to a changed viewport, and
		/// true when they already matched.
		/// </summary>
		public override bool Calculate(Size size)
		{
			viewport = GeometricUtils.Round(CalculateViewport(size));
			CreateMapping();
			ArrangeElements();
			bool updateOverlay = true;
			if (DrawingArea.Bounds != viewport)
			{
				DrawingArea.Bounds = viewport;
				updateOverlay = false;
			}
			DrawingArea.InvalidateVisual();

			return updateOverlay;
		}
	}
}
