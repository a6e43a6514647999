/*
 * Sizes and places a two-child header: the content child fills the left and the filter child sits
 * flush right. Measuring normally adds both widths. When IsFilterOverlap is set, the width is
 * unconstrained and the filter has width, the panel reports only the content width and remeasures
 * the content narrower so the filter overlaps it. The static constructor hooks a handler that
 * invalidates measure whenever IsFilterOverlap changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System;
using System.Runtime.CompilerServices;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{

	public class ColumnHeaderDockPanel : Panel
	{
		static ColumnHeaderDockPanel() {
			IsFilterOverlapProperty.Changed.AddClassHandler<ColumnHeaderDockPanel>((x, e) => x.InvalidateMeasure());
		}
		public static readonly DirectProperty<ColumnHeaderDockPanel, bool> IsFilterOverlapProperty =
			AvaloniaProperty.RegisterDirect<ColumnHeaderDockPanel, bool>(nameof(IsFilterOverlap),
			o => o.IsFilterOverlap,
			(o, v) => o.IsFilterOverlap = v);
		bool isFilterOverlap;
		public bool IsFilterOverlap
		{
			get => isFilterOverlap;
			set => SetAndRaise(IsFilterOverlapProperty, ref isFilterOverlap, value);
		}
		/// <summary>
		/// Child order is fixed: index 0 is the content and index 1 the filter; with fewer children
		/// these accessors fail.
		/// </summary>
		Control ContentElement => Children[0];
		Control FilterElement => Children[1];
		ColumnBase? Column => DataContext as ColumnBase;

		protected override Size MeasureOverride(Size availableSize) {
			FilterElement.Measure(availableSize);
			ContentElement.Measure(new Size(availableSize.Width - FilterElement.DesiredSize.Width, availableSize.Height));
			var width = ContentElement.DesiredSize.Width;
			// Example: infinite width, content 80 and filter 16; overlapping reports 80 and
			// remeasures the content at 64, otherwise it reports 96.
			if (IsFilterOverlap && FilterElement.DesiredSize.Width > 0 && double.IsInfinity(availableSize.Width)) {
				// In HeaderPanel placement the column's ActualWidth, not the content's own width,
				// bounds the remeasure.
				if (Column != null && ColumnHeaderControl.GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.HeaderPanel)
					ContentElement.Measure(new Size(Math.Max(0, Column.ActualWidth - FilterElement.DesiredSize.Width), availableSize.Height));
				else
					ContentElement.Measure(new Size(Math.Max(0, width - FilterElement.DesiredSize.Width), availableSize.Height));
			} else
				width += FilterElement.DesiredSize.Width;
			return new Size(width, Math.Max(ContentElement.DesiredSize.Height, FilterElement.DesiredSize.Height));
		}
		protected override Size ArrangeOverride(Size finalSize) {
			FilterElement.Arrange(new Rect(Math.Max(0, finalSize.Width - FilterElement.DesiredSize.Width), 0, FilterElement.DesiredSize.Width, finalSize.Height));
			// Content receives whatever width the filter leaves, clamped at zero.
			ContentElement.Arrange(new Rect(0, 0, Math.Max(0, finalSize.Width - FilterElement.DesiredSize.Width), finalSize.Height));
			return finalSize;
		}
	}
}
