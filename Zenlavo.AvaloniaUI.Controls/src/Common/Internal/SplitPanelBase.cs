/*
 * Lays out children in a row or column, pairing each child with the LayoutDefinition at the same
 * position in Definitions. Measure first sizes Auto definitions from their child's unconstrained
 * desired length. It then hands the available length along the axis to the column calculator and
 * measures the remaining children within each definition's MeasuredWidth. Arrange places children
 * end to end using MeasuredWidth as the length along the axis. The calculator reaches the panel
 * only through the ISplitLayoutPanel members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
	public class SplitPanelBase : Panel, ISplitLayoutPanel {
		readonly SplitPanelLayoutCalculatorBase calculator;

		public static readonly StyledProperty<Orientation> OrientationProperty =
			AvaloniaProperty.Register<SplitPanelBase, Orientation>(nameof(Orientation), Orientation.Horizontal);

		static SplitPanelBase() {
			AffectsMeasure<SplitPanelBase>(OrientationProperty);
		}

		public SplitPanelBase() {
			Definitions = new LayoutDefinitionCollection() { Parent = this };
			calculator = new(this);
		}

		public Orientation Orientation {
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		public LayoutDefinitionCollection Definitions { get; }

		protected override Size MeasureOverride(Size availableSize) {
			// Zip pairs children and definitions by position and stops at the shorter sequence, so
			// any extra children or definitions take no part in measure or arrange.
			var childrenWithDefinitions = Children.Zip(Definitions).ToList();
			bool isHorizontal = Orientation == Orientation.Horizontal;
			if(Definitions.Any(x => x.Width.IsAuto)) {
				foreach(var (child, definition) in childrenWithDefinitions) {
					if(definition.Width.IsAuto) {
						// An Auto size takes the child's natural length: the space is infinite
						// along the axis and bounded across it. Passing true stops SetActualWidth
						// from invalidating this panel's measure while the measure is still
						// running.
						var sizeToMeasure = isHorizontal ? new Size(double.PositiveInfinity, availableSize.Height) :
							new Size(availableSize.Width, double.PositiveInfinity);
						child.Measure(sizeToMeasure);
						definition.SetActualWidth(isHorizontal ? child.DesiredSize.Width : child.DesiredSize.Height, true);
					}
				}
			}
			calculator.CalculateColumnLayout(isHorizontal ? availableSize.Width : availableSize.Height);
			double numW = 0;
			double numH = 0;
			foreach(var (child, definition) in childrenWithDefinitions) {
				if(!definition.Width.IsAuto) {
					var availableColumnSize = isHorizontal ? new Size(definition.MeasuredWidth, availableSize.Height) :
						new Size(availableSize.Width, definition.MeasuredWidth);
					child.Measure(availableColumnSize);
				}
				// The desired size adds lengths along the axis and takes the largest extent across
				// it. For example, horizontal children of 100x30 and 50x40 give 150x40.
				if(isHorizontal) {
					numW += child.DesiredSize.Width;
					numH = Math.Max(numH, child.DesiredSize.Height);
				}
				else {
					numW = Math.Max(numW, child.DesiredSize.Width);
					numH += child.DesiredSize.Height;
				}
			}

			return new(numW, numH);
		}
		
		protected override Size ArrangeOverride(Size finalSize) {
			var isHorizontal = Orientation == Orientation.Horizontal;
			double offset = 0;
			foreach(var (child, definition) in Children.Zip(Definitions)) {
				// Each child starts where the previous one ended. MeasuredWidths of 100 and 200
				// give horizontal rects at x=0 (width 100) and x=100 (width 200), each spanning
				// the full height. finalSize is returned as it is, whatever the summed lengths.
				var rect = isHorizontal ? 
					new Rect(offset, 0, definition.MeasuredWidth, finalSize.Height) :
					new Rect(0, offset, finalSize.Width, definition.MeasuredWidth);
				child.Arrange(rect);
				offset += definition.MeasuredWidth;
			}
			return finalSize;
		}

		IReadOnlyList<LayoutDefinition> ISplitLayoutPanel.Definitions => Definitions;
		double ISplitLayoutPanel.LayoutScale => LayoutHelper.GetLayoutScale(this);
		void ISplitLayoutPanel.InvalidateMeasure() => InvalidateMeasure();
	}
	/// <summary>
	/// Adapts the panel to the generic column calculator. Every definition counts as a visible
	/// column, the scale comes from the panel, and a request to update the layout becomes a measure
	/// invalidation.
	/// </summary>
	internal class SplitPanelLayoutCalculatorBase : ColumnLayoutCalculatorBase<LayoutDefinition> {
		readonly ISplitLayoutPanel panel;
		public SplitPanelLayoutCalculatorBase(ISplitLayoutPanel panel) {
			this.panel = panel;
		}
		protected override IReadOnlyList<LayoutDefinition> VisibleColumns => panel.Definitions;
		protected override double LayoutScaleCore => panel.LayoutScale;
		protected override void UpdateColumnsLayout() => panel.InvalidateMeasure();
	}
}
